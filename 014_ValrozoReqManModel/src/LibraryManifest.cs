using System;

namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// Plain metadata for a library package; no property is validated, so any value, including null
    /// or zero, is accepted.
    /// </summary>
    public class LibraryManifest
    {
        /// <summary>
        /// Gets the total level count of an assessment.
        /// </summary>
        public int AssessmentCheckLevelCount
        {
            get;
            set;
        }

        /// <summary>
        /// No check ties this to AssessmentCheckLevelCount; it can lie outside that count.
        /// </summary>
        public int AssessmentDefaultCheckLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the creation date.
        /// </summary>
        public DateTime CreationDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the display name, i.e. the name intended to be displayed to a user.
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets an image file representing the reporting. 
        /// </summary>
        public byte[] Image
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a description of the source of the library.
        /// </summary>
        public string SourceDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a link to the source of the library.
        /// </summary>
        public string SourceLink
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Id of the library.
        /// </summary>
        public string Id
        {
            get;
            set;
        }

        public string Language
        {
            get;
            set;
        }

        public bool ReportingCanCreateSummaryForMachineryDirectiveIIBDeclaration
        {
            get;
            set;
        }

        public string ReportingDefaultSubTitle
        {
            get;
            set;
        }

        public string ReportingDefaultTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a description of the scope of the library.
        /// </summary>
        public string Scope
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the version of the library.
        /// </summary>
        public int Version
        {
            get;
            set;
        }

        public string GuideFileName
        {
            get;
            set;
        }

    }
}
