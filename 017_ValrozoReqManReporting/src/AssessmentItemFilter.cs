/*
 * Enumerates the filter choices for which assessment items a report shows.
 */
namespace Valrozo.ReqMan.Reporting
{
	public enum AssessmentItemFilter
	{
		Show_All
	  , Show_No
	  , Show_No_Open
	  , Show_No_Open_Yes
	}
}
