using System;
using System.Diagnostics.Contracts;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    /// Represents the <see cref="IReportDataProvider"/> for the common <see cref="ReportOptions"/>.
    /// </summary>
    public class OptionsReportDataProvider : IReportDataProvider
    {
        public const string Key = "ReportOptions";
        private readonly IReportOptionsRepository reportOptionsRepository;

        /// <summary>
        /// Creates a new instance of <see cref="OptionsReportDataProvider"/>.
        /// </summary>
        /// <param name="reportOptionsRepository">Contains the report options used on retrieving the data.</param>
        public OptionsReportDataProvider(IReportOptionsRepository reportOptionsRepository)
        {
            Contract.Requires<ArgumentNullException>(reportOptionsRepository != null,
                                                     "reportOptionsRepository is null.");
            this.reportOptionsRepository = reportOptionsRepository;
        }

        /// <summary>
        /// Returns the data as <see cref="ReportOptions"/> Object.
        /// </summary>
        /// <returns></returns>
        public object GetData()
        {
            // Returns a copy so report changes do not alter the options that get saved.
            return this.reportOptionsRepository.GetReportOptions().Clone();
        }

        /// <summary>
        /// Returns a constant string build from this type name.
        /// </summary>
        /// <returns></returns>
        public string GetKey()
        {
            return Key;
        }
    }
}
