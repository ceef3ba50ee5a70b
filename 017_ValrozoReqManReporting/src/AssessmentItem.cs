/*
 * Holds one row of the assessment report as AssessmentReportDataProvider fills it: numbering,
 * title, content, verdict code and text, remarks, and flags for child requirements and for setting
 * its own verdict.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Valrozo.ReqMan.Reporting
{
    public class AssessmentItem
    {
        public bool CanSetOwnVerdict { get; set; }

        public string Content { get; set; }

        public bool HasChildRequirements { get; set; }

        public string Id { get; set; }

        public string Number { get; set; }

        public string Remarks { get; set; }

        public string Title { get; set; }

        public AssessmentItemType Type { get; set; }

        public string VerdictCode { get; set; }

        public string VerdictText { get; set; }
    }
}
