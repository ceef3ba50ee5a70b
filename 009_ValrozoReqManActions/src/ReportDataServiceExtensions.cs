/*
 * Typed accessors over ReportDataService. Each one reads an entry under a fixed key and casts it
 * with as, so a value of another type yields null.
 */
using System.Collections.Generic;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.Actions
{
    internal static class ReportDataServiceExtensions
    {
        public static IEnumerable<ActionReportItem> GetActionReportItems(this ReportDataService reportDataService)
        {
            return reportDataService.GetData("ActionListItems") as IEnumerable<ActionReportItem>;
        }

        public static ReportOptions GetReportOptions(this ReportDataService reportDataService)
        {
            return reportDataService["ReportOptions"] as ReportOptions;
        }
    }

}
