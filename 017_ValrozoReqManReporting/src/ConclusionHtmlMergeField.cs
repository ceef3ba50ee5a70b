using System.Diagnostics.Contracts;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Valrozo.ReqMan.Reporting {

    /// <summary>
    /// A merge field for merging an conclusion into a html view in a report.
    /// </summary>
    public class ConclusionHtmlMergeField : IHtmlMergeField{
        
        /// <summary>
        /// The field name.
        /// </summary>
        public string FieldName {
            get { return "ConclusionText"; }
        }

        /// <summary>
        /// Merges the current merge field into the specified parent xml element.
        /// </summary>
        /// <param name="parent">The parent XML element.</param>
        /// <param name="reportDataService">The active report data service.</param>
        /// <param name="staticText">Provides static text for merge information</param>
        /// <param name="extensions">Collection of additional extension bricks to plug into each merge field</param>
        public void Merge(XElement parent, ReportDataService reportDataService, StaticText staticText, IEnumerable<IHtmlMergeFieldExtension> extensions) {
            Contract.Requires(parent != null, "parent is null.");
            Contract.Requires(reportDataService != null, "reportDataService is null.");
            Contract.Requires(staticText != null, "staticText is null.");

            string conclusion = reportDataService.GetReportOptions().Conclusion;
            // A missing conclusion prints as "-" so the section is never empty.
            if(string.IsNullOrEmpty(conclusion)) {
                conclusion = "-";
            }
            // Each line of the conclusion becomes its own paragraph.
            parent.Add(HtmlReporterHelper.MultiLineTextToHtml(conclusion));
        }
    }
}
