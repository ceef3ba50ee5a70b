using System;
using System.Diagnostics.Contracts;
using Valrozo.ReqMan.Infrastructure;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    /// Represents the <see cref="IReportDataProvider"/> for the common license information.
    /// </summary>
    public class LicenseReportDataProvider : IReportDataProvider
    {
        public const string Key = "ReportInformation";
        private readonly IUserSession userSession;

        /// <summary>
        /// Creates a new instance of <see cref="LicenseReportDataProvider"/>.
        /// </summary>
        /// <param name="userSession">The user session class.</param>
        public LicenseReportDataProvider(IUserSession userSession)
        {
            Contract.Requires<ArgumentNullException>(userSession != null,
                                                     "userSession is null.");
            this.userSession = userSession;
        }

        /// <summary>
        /// Returns the data as <see cref="ReportInformation"/> Object.
        /// </summary>
        /// <returns></returns>
        public object GetData()
        {
            // A new object per call, so ReportDate is the time this provider ran.
            var processorInformation = new ReportInformation
                                           {
                                               GeneratorName = "ReqWorks",
                                               LicencePerson =
                                                   !String.IsNullOrEmpty(userSession.UserInfo.UserName)
                                                       ? userSession.UserInfo.UserName
                                                       : ReportDataServiceResource.EvaluationUser,
                                               LicenceCompany =
                                                   !String.IsNullOrEmpty(userSession.UserInfo.CompanyName)
                                                       ? userSession.UserInfo.CompanyName
                                                       : ReportDataServiceResource.EvaluationResource
                                           };

            return processorInformation;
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
