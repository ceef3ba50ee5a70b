using System.Diagnostics.Contracts;
using Aspose.Words;

namespace Valrozo.ReqMan.Reporting
{

    /// <summary>
    /// A merge field that prints the introduction from the report option as text.
    /// Usually called "IntroductionText".
    /// </summary>
    public class IntroductionPrintMergeField : IPrintMergeField
    {

        /// <summary>
        /// The field name.
        /// </summary>
        public string FieldName
        {
            get { return "IntroductionText"; }
        }

        /// <summary>
        /// Merges the current merge field using the specified documentBuilder and table styles.
        /// </summary>
        /// <param name="documentBuilder">A documentBuilder</param>
        /// <param name="reportDataService">The active report data service.</param>
        /// <param name="tableStyles">A collection of styles for formatting merge field tables.</param>
        /// <param name="staticText">Provides static text for merge information</param>
        /// <param name="extensions">Collection of additional extension bricks to plug into each merge field</param>
        public void Merge(DocumentBuilder documentBuilder, ReportDataService reportDataService, TableStyles tableStyles, StaticText staticText, System.Collections.Generic.IEnumerable<IPrintMergeFieldExtension> extensions)
        {
            Contract.Requires<System.ArgumentNullException>(documentBuilder != null, "documentBuilder is null.");
            Contract.Requires<System.ArgumentNullException>(reportDataService != null, "reportDataService is null.");
            Contract.Requires<System.ArgumentNullException>(tableStyles != null, "tableStyles is null.");
            Contract.Requires<System.ArgumentNullException>(staticText != null, "staticText is null.");
            Contract.Requires<System.ArgumentNullException>(extensions != null, "extensions is null.");

            string introduction = reportDataService.GetReportOptions().Introduction;
            // Only null is replaced; unlike the HTML introduction, an empty introduction prints
            // nothing rather than "-".
            if (introduction == null) {
                introduction = string.Empty;
            }
            // Written as one run at the builder's position, so line breaks come from the text
            // itself.
            documentBuilder.Write(introduction);
        }
    }
}
