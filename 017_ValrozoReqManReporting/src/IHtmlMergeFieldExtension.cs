/*
 * Contract for adding content for a current item under an XHTML parent element, tied to a field by
 * FieldName.
 */
namespace Valrozo.ReqMan.Reporting
{
	using System.Xml.Linq;

	public interface IHtmlMergeFieldExtension
	{
		string FieldName { get; }

		void Extend(object currentItem, XElement parent, ReportDataService reportDataService, StaticText staticText);
	}
}
