/*
 * Offers only the TitlePages optional block and overrides neither merge field method.
 */
namespace Valrozo.ReqMan.Reporting
{
    using System.Collections.Generic;

    internal class TitlePagesPlugin : ReporterPlugin
    {
        public override IEnumerable<OptionalBlock> GetOptionalBlocks()
        {
            yield return new OptionalBlock("334b20b6752b4deb9e6a8fc723d6a20a", "TitlePages", PluginsResource.TitlePageBlock, 10);
        }
    }
}
