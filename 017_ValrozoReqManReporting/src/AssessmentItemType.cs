/*
 * Enumerates assessment item kinds; Unknown is first, so it is the zero default.
 */
namespace Valrozo.ReqMan.Reporting
{
	public enum AssessmentItemType
	{
		Unknown,
		SectionAsTitle,
		SectionWithContent,
		ExtractAsTitle,
		ExtractWithContent,
		Question
	}
}
