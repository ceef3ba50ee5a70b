/*
 * Contract for a named field that fills an XHTML parent element; XhtmlReporter empties the element
 * first and passes only extensions with the same FieldName.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Valrozo.ReqMan.Reporting
{
	public interface IHtmlMergeField
	{
		string FieldName { get; }

		void Merge(XElement parent, ReportDataService reportDataService, StaticText staticText, IEnumerable<IHtmlMergeFieldExtension> extensions);
	}
}
