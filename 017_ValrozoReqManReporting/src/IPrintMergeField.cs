/*
 * Contract for a named field that writes into an Aspose.Words document through a DocumentBuilder,
 * using table styles, static text and the extensions handed to it.
 */
namespace Valrozo.ReqMan.Reporting
{
	using System.Collections.Generic;
	using Aspose.Words;

	public interface IPrintMergeField
	{
		string FieldName { get; }

		void Merge(DocumentBuilder documentBuilder, ReportDataService reportDataService, TableStyles tableStyles,
			StaticText staticText, IEnumerable<IPrintMergeFieldExtension> extensions);
	}
}
