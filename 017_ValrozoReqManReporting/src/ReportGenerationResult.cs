/*
 * Holds a report step's outcome: a document in Result or an ErrorMessage, tested through HasResult
 * and HasErrors.
 */
namespace Valrozo.ReqMan.Reporting
{
    public class ReportGenerationResult<T> where T:class
    {
        public string ErrorMessage { get; set; }

        public bool HasErrors
        {
            get { return !string.IsNullOrEmpty(ErrorMessage); }
        }

        public bool HasResult
        {
            get { return !(Result == null); }
        }

        public T Result { get; set; }
    }
}
