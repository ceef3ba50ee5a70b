/*
 * Contract for extending a named print merge field for a given current item by writing through the
 * DocumentBuilder.
 */
namespace Valrozo.ReqMan.Reporting
{
	using Aspose.Words;

	public interface IPrintMergeFieldExtension
	{
		string FieldName { get; }

		void Extend(object currentItem, DocumentBuilder documentBuilder, ReportDataService reportDataService, TableStyles tableStyles,
			StaticText staticText);
	}
}
