using System.Diagnostics.Contracts;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Valrozo.ReqMan.Reporting
{

    /// <summary>
    /// A merge field for merging an introduction into a html view in a report.
    /// </summary>
    public class IntroductionHtmlMergeField : IHtmlMergeField
    {

        /// <summary>
        /// The field name.
        /// </summary>
        public string FieldName
        {
            get { return "IntroductionText"; }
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

            string introduction = reportDataService.GetReportOptions().Introduction;
            // A missing introduction prints as "-" so the report never shows an empty section.
            if (string.IsNullOrEmpty(introduction)) {
                introduction = "-";
            }
            // Each line of the introduction becomes its own paragraph.
            parent.Add(HtmlReporterHelper.MultiLineTextToHtml(introduction));
        }
    }
}
