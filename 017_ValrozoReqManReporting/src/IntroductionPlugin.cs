/*
 * Contributes the Introduction optional block with one print and one HTML merge field; each method
 * is an iterator yielding a single new object per enumeration.
 */
using System.Collections.Generic;

namespace Valrozo.ReqMan.Reporting
{
    public class IntroductionPlugin : ReporterPlugin
    {
        public override IEnumerable<OptionalBlock> GetOptionalBlocks()
        {
            yield return new OptionalBlock("621d424c637e424cbee0819d0b671442", "Introduction", PluginsResource.IntroductionBlock, 40);
        }

        public override IEnumerable<IPrintMergeField> GetPrintMergeFields()
        {
            yield return new IntroductionPrintMergeField();
        }

        public override IEnumerable<IHtmlMergeField> GetHtmlMergeFields()
        {
            yield return new IntroductionHtmlMergeField();
        }
    }
}
