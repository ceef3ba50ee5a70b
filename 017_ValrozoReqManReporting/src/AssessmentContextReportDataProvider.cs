using System;
using System.Diagnostics.Contracts;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    /// Represents the reporter data provider for the assessment context, provides the data for the assessment report.
    /// </summary>
    public class AssessmentContextReportDataProvider : IReportDataProvider
    {
        /// <summary>
        /// Used by GetAssessmentContext in the extensions to find this data.
        /// </summary>
        public const string Key = "AssessmentContext";
        private readonly IAssessmentContextRepository assessmentContextRepository;

        
        /// <summary>
        /// Creates a new instance of <see cref="AssessmentContextReportDataProvider"/>.
        /// </summary>
        /// <param name="assessmentContextRepository">Contains the assessment context.</param>
        public AssessmentContextReportDataProvider(IAssessmentContextRepository assessmentContextRepository)
        {
            Contract.Requires<ArgumentNullException>(assessmentContextRepository != null,
                                                     "assessmentContextRepository is null.");
            this.assessmentContextRepository = assessmentContextRepository;
        }

        /// <summary>
        /// Returns the assessment context from <see cref="IAssessmentContextRepository"/>. 
        /// </summary>
        /// <returns></returns>
        public object GetData()
        {
            // A clone is returned so report generation cannot change the repository's context.
            return assessmentContextRepository.GetAssessmentContext().Clone();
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
