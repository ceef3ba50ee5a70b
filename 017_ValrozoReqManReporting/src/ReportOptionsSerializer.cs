/*
 * Describes how ReportOptions is written to and read from the project's XML data layer, as a
 * single root-level instance, matching ReportOptionsRepository's GetSingleton and SetSingleton
 * calls.
 */
using Valrozo.Serialization.Xml;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Reporting
{
    public sealed class ReportOptionsSerializer : ValueObjectSerializerBase<ReportOptions>
    {
        public ReportOptionsSerializer(IDataLayer context)
            : base(context)
        {
        }

        public override bool IsRootCollection
        {
            get { return true; }
        }

        public override bool IsSingleton
        {
            get { return true; }
        }

        /// <summary>
        /// OptionalBlocks is not registered, so block selections persist only through the
        /// OptionalBlockData snapshot that Save writes; the blocks themselves are rebuilt from
        /// plugins on load.
        /// </summary>
        protected override void RegisterProperties()
        {
            Properties.AddElement(x => x.AssessmentItemFilter);
            Properties.AddElement(x => x.Conclusion);
            Properties.AddElement(x => x.IncludeMotivationText);
            Properties.AddElement(x => x.IncludeRequirementText);
            Properties.AddElement(x => x.Introduction);
            Properties.AddElement(x => x.OptionalBlockData);
            Properties.AddElement(x => x.ReportSubTitle);
            Properties.AddElement(x => x.ReportTitle);
            Properties.AddElement(x => x.ReportStatus);
        }
    }
}
