/*
 * Save outcome; IsSaved may be true together with an ErrorMessage when only opening the saved file
 * failed.
 */
namespace Valrozo.ReqMan.Reporting
{
    public class SaveReportResult
    {
        public string ErrorMessage { get; set; }

        public bool HasErrors
        {
            get { return !string.IsNullOrEmpty(ErrorMessage); }
        }

        public bool IsSaved { get; set; }

        public bool IsStarted { get; set; }
    }
}
