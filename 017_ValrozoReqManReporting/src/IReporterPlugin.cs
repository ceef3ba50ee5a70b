/*
 * Lets a plugin supply the merge fields, field extensions and optional template blocks that a
 * reporter fills in. Image and simple fields are built from the ReportDataService passed in, while
 * the other hooks take no arguments.
 */
namespace Valrozo.ReqMan.Reporting
{
	using System.Collections.Generic;

	public interface IReporterPlugin
	{
		IEnumerable<ImageMergeField> GetImageMergeFields(ReportDataService reportDataService);

		IEnumerable<OptionalBlock> GetOptionalBlocks();

		IEnumerable<IPrintMergeField> GetPrintMergeFields();

		IEnumerable<IPrintMergeFieldExtension> GetPrintMergeFieldsExtensions();

		IEnumerable<SimpleMergeField> GetSimpleMergeFields(ReportDataService reportDataService);

		IEnumerable<IHtmlMergeField> GetHtmlMergeFields();

		IEnumerable<IHtmlMergeFieldExtension> GetHtmlMergeFieldsExtensions();

		IEnumerable<string> PrintGetMergeFieldNamesUsedToSetStyleInfo();
	}
}
