/*
 * Writes the report's free-text conclusion at the document builder's current position when the
 * ConclusionText print merge field is merged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Aspose.Words;

namespace Valrozo.ReqMan.Reporting
{
    public class ConclusionPrintMergeField : IPrintMergeField
    {
        public string FieldName
        {
            get
            {
                return "ConclusionText";
            }
        }

        /// <summary>
        /// Reads the conclusion through GetReportOptions on every merge, so the options current at
        /// merge time decide the text.
        /// </summary>
        public void Merge(DocumentBuilder documentBuilder, ReportDataService reportDataService, TableStyles tableStyles, StaticText staticText, IEnumerable<IPrintMergeFieldExtension> extensions)
        {
            Contract.Requires<ArgumentNullException>(documentBuilder != null, "documentBuilder is null.");
            Contract.Requires<ArgumentNullException>(reportDataService != null, "reportDataService is null.");
            Contract.Requires<ArgumentNullException>(tableStyles != null, "tableStyles is null.");
            Contract.Requires<ArgumentNullException>(staticText != null, "staticText is null.");
            Contract.Requires<ArgumentNullException>(extensions != null, "extensions is null.");

            // A null Conclusion becomes an empty string, so Write never receives null and the
            // merge simply produces no text.
            var conclusionText = reportDataService.GetReportOptions().Conclusion ?? string.Empty;
            documentBuilder.Write(conclusionText);
        }
    }
}
