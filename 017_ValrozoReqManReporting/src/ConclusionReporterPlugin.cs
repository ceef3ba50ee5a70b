using System.Collections.Generic;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    /// Report plugin that adds the optional conclusion section and supplies its print and HTML
    /// merge fields.
    /// </summary>
    public class ConclusionReporterPlugin : ReporterPlugin
    {
        /// <summary>
        /// Gets the optional content part blocks.
        /// </summary>
        /// <returns>Optional content part blocks.</returns>
        public override IEnumerable<OptionalBlock> GetOptionalBlocks()
        {
            // The identifier string, title, template block and order value travel together; 70
            // places this block after the identification block, which uses 30.
            yield return new OptionalBlock("26dc6ec45f9a4325ad0fe0ef278be4e1", "Conclusion", PluginsResource.ConclusionBlock, 70);
        }

        /// <summary>
        /// Gets the print merge fields.
        /// </summary>
        /// <returns>Print field info.</returns>
        public override IEnumerable<IPrintMergeField> GetPrintMergeFields()
        {
            yield return new ConclusionPrintMergeField();
        }

        /// <summary>
        /// Gets the HTML merge fields.
        /// </summary>
        /// <returns>Html merge fields.</returns>
        public override IEnumerable<IHtmlMergeField> GetHtmlMergeFields()
        {
            yield return new ConclusionHtmlMergeField();
        }
    }
}
