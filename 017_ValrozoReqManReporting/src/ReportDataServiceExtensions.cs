using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    /// Extension methode for the <see cref="ReportDataService"/> class, so no other direct reference with parameters with a direct reference to <see cref="ReportDataService"/> are needed in the TextTags class.
    /// </summary>
    internal static class ReportDataServiceExtensions
    {
        /// <summary>
        /// Extension method  for <see cref="ReportDataService"/> providing data via the key "AssessmentItems" for assessment report <see cref="AssessmentReportDataProvider"/>
        /// </summary>
        /// <param name="reportDataService">An instance of specified <see cref="ReportDataService"/> class.</param>
        public static IEnumerable<AssessmentItem> GetAssessmentItems(this ReportDataService reportDataService)
        {
            // The as cast yields null if the stored data has another type; the indexer throws if
            // the key is missing.
            return reportDataService[AssessmentReportDataProvider.Key] as IEnumerable<AssessmentItem>;
        }

        /// <summary>
        ///  Extension method  for <see cref="ReportDataService"/> providing data via the key "AssessmentContext" for assessment report <see cref="AssessmentContextReportDataProvider"/>
        /// </summary>
        /// <param name="reportDataService">An instance of specified <see cref="ReportDataService"/> class.</param>
        public static AsessementContext GetAssessmentContext(this ReportDataService reportDataService)
        {
            // Returns null when the stored object is not an AsessementContext.
            return reportDataService[AssessmentContextReportDataProvider.Key] as AsessementContext;
        }

        /// <summary>
        /// Extension method  for <see cref="ReportDataService"/> providing data via the key "ReportInformation" for assessment report <see cref="LicenseReportDataProvider"/>
        /// </summary>
        /// <param name="reportDataService">An instance of specified <see cref="ReportDataService"/> class.</param>
        public static ReportInformation GetReportInformation(this ReportDataService reportDataService)
        {
            // The key comes from the provider constant, so renaming it there keeps this lookup in
            // step.
            var data = reportDataService[LicenseReportDataProvider.Key] as ReportInformation;
            return data;
        }

        /// <summary>
        /// Extension method  for <see cref="ReportDataService"/> providing data via the key "ReportOptions" for assessment report <see cref="OptionsReportDataProvider"/>
        /// </summary>
        /// <param name="reportDataService">An instance of specified <see cref="ReportDataService"/> class.</param>
        public static ReportOptions GetReportOptions(this ReportDataService reportDataService)
        {
            // The stored options are the clone made by OptionsReportDataProvider, not the
            // repository instance.
            return reportDataService[OptionsReportDataProvider.Key] as ReportOptions;
        }
    }
}
