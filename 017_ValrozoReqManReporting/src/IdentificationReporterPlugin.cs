using System.Collections.Generic;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    /// Report plugin that adds the optional identification section and supplies no merge fields.
    /// </summary>
    public class IdentificationReporterPlugin : ReporterPlugin
    {
        /// <summary>
        /// Gets the optional content part blocks.
        /// </summary>
        /// <returns>Optional content part blocks.</returns>
        public override IEnumerable<OptionalBlock>  GetOptionalBlocks()
        {
            // Order value 30 places this block before the conclusion block, which uses 70.
            yield return new OptionalBlock("c7276da194104cbaa95798b081977f3d", "Identification", PluginsResource.IdentificationBlock, 30);

        }
    }
}
