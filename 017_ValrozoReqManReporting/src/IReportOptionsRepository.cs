/*
 * Contract for reading the current report options and saving them back.
 */
namespace Valrozo.ReqMan.Reporting
{
    public interface IReportOptionsRepository
    {
        ReportOptions GetReportOptions();
        void Save();
    }
}
