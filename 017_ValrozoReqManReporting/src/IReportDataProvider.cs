/*
 * Contract for a provider that pairs a key with the data object it supplies.
 */
namespace Valrozo.ReqMan.Reporting
{
	public interface IReportDataProvider
	{
		string GetKey();

		object GetData();
	}
}
