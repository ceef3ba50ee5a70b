/*
 * Carries the report settings: item filter, texts, inclusion flags and two block collections.
 * OptionalBlocks holds the live blocks that ReportOptionsRepository rebuilds from plugins, while
 * OptionalBlockData is the persisted copy that Save fills from OptionalBlocks before a commit.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Valrozo.ReqMan.Reporting
{
    public class ReportOptions
    {
        public ReportOptions()
        {
            // Both collections start empty, so callers such as SetOptionalBlocks and Save can
            // clear and fill them without null checks.
            OptionalBlockData = new Collection<OptionalBlockData>();
            OptionalBlocks = new Collection<OptionalBlock>();
        }

        public AssessmentItemFilter AssessmentItemFilter { get; set; }

        public string Conclusion { get; set; }

        public string ReportStatus { get; set; }
        public bool IncludeMotivationText { get; set; }
        public bool IncludeRequirementText { get; set; }
        public string Introduction { get; set; }
        
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Need Private Set for reflection in writing manifest")]
        public Collection<OptionalBlockData> OptionalBlockData { get; private set; }
        
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Need Private Set for reflection in writing manifest")]
        public Collection<OptionalBlock> OptionalBlocks { get; private set; }

        public string ReportSubTitle { get; set; }
        public string ReportTitle { get; set; }

        /// <summary>
        /// Copies the scalar settings and fills the new instance's own OptionalBlocks collection
        /// with each block's Clone(). OptionsReportDataProvider hands this copy to the report, so
        /// adding or removing blocks in the copy leaves this instance's collection unchanged.
        /// </summary>
        public ReportOptions Clone()
        {
            var ro = new ReportOptions {AssessmentItemFilter = AssessmentItemFilter, Introduction = Introduction, Conclusion = Conclusion, IncludeMotivationText = IncludeMotivationText, IncludeRequirementText = IncludeRequirementText, ReportSubTitle = ReportSubTitle, ReportTitle = ReportTitle,ReportStatus = ReportStatus};

            foreach (var block in OptionalBlocks)
            {
                ro.OptionalBlocks.Add(block.Clone());
            }

            return ro;
        }
    }
}
