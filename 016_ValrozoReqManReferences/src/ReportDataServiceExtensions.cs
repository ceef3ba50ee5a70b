/*
 * Extension methods on ReportDataService. They read the "Reference" data set and split it into
 * image and non-image references, and they fetch report options by key.
 */
using System.Collections.Generic;
using System.Linq;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.References
{
    static class ReportDataServiceExtensions
    {
        public static IEnumerable<ReferenceReportItem> GetImagesReportItems(this ReportDataService reportDataService)
        {
            // The cast result is filtered lazily, so the filter runs only when the sequence is
            // enumerated.
            var references = reportDataService.GetData("Reference") as IEnumerable<ReferenceReportItem>;
            return references.Where(r => r.IsImage);
        }

        public static IEnumerable<ReferenceReportItem> GetDocumentReportItems(this ReportDataService reportDataService)
        {
            var references = reportDataService.GetData("Reference") as IEnumerable<ReferenceReportItem>;
            return references.Where(r => !r.IsImage);
        }

        public static ReportOptions GetReportOptions(this ReportDataService reportDataService)
        {
            // Returns null when the "ReportOptions" entry is not a ReportOptions.
            return reportDataService["ReportOptions"] as ReportOptions;
        }
    }
}
