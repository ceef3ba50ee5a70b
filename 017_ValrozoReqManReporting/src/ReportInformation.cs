/*
 * Header data for the report's information page; ReportDate is fixed to the local time at
 * construction and cannot be set from outside.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Reporting
{
    public class ReportInformation
    {
        public ReportInformation()
        {
            ReportDate = DateTime.Now;
        }

        public string GeneratorName { get; set; }
        public string LicenceCompany { get; set; }
        public string LicencePerson { get; set; }
        public DateTime ReportDate { get; private set; }
    }
}
