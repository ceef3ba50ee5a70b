/*
 * For an assessment item being printed, appends one four-cell table row for each image report item
 * whose requirement references contain that item's id, using an Aspose.Words DocumentBuilder. Each
 * cell is styled from a TableStyles template and then adjusted. The key for that template combines
 * a column name, the item's verdict code and an optional "Title" suffix. The outer cells have
 * fixed widths of 65 and 70, and the two middle cells split the rest of the page's text width
 * evenly. The second cell holds an image MERGEFIELD, and the third holds the name and description.
 * Each row is ended with EndRow, but the table itself is never ended.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.References
{
    /// <summary>
    /// Extends a Print MergeFields
    /// </summary>
    internal class ImageTablePrintMergeFieldExtension : IPrintMergeFieldExtension
    {
        #region Fields

        /// <summary>
        /// Identifies the merge field this extension applies to; it is only exposed through
        /// FieldName.
        /// </summary>
        private readonly string fieldName;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImageTableMergeFieldExtension class.
        /// </summary>
        /// <param name="fieldName">Field name of merge field to which this extension is applied.</param>
        public ImageTablePrintMergeFieldExtension(string fieldName)
        {
            Contract.Requires(!String.IsNullOrEmpty(fieldName), "fieldName is null or empty.");

            this.fieldName = fieldName;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a field namw of merge field to which this extension can be applied.
        /// </summary>
        public string FieldName
        {
            get
            {
                return fieldName;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Extends a Print MergeField.
        /// </summary>
        /// <param name="currentItem">Current Item.</param>
        /// <param name="documentBuilder">DocumentBuilder.</param>
        /// <param name="reportDataService">ReportDataService.</param>
        /// <param name="tableStyles">TableStyles.</param>
        /// <param name="staticText">StaticText.</param>
        public void Extend(
            object currentItem, 
            DocumentBuilder documentBuilder, 
            ReportDataService reportDataService, 
            TableStyles tableStyles, 
            StaticText staticText)
        {
            // currentItem is not required to be non-null; a null value simply fails the cast below
            // and the method returns.
            Contract.Requires(documentBuilder != null, "documentBuilder is null.");
            Contract.Requires(reportDataService != null, "reportDataService is null.");
            Contract.Requires(tableStyles != null, "tableStyles is null.");
            Contract.Requires(staticText != null, "staticText is null.");

            reportDataService.GetReportOptions();

            var assessmentItem = currentItem as AssessmentItem;
            // Only AssessmentItem instances are handled; for any other value the document is left
            // unchanged.
            if (assessmentItem == null)
                return;

            // The row format is set once before the loop and carries over to every row inserted:
            // 1-point borders, auto-fit allowed, and rows allowed to break across pages.
            var rowFormat = documentBuilder.RowFormat;
            rowFormat.Borders.LineWidth = 1.0;
            rowFormat.AllowAutoFit = true;
            rowFormat.AllowBreakAcrossPages = true;

            // Text width is the page width minus both margins. Example: a width of 595 with
            // margins of 70 each gives 455, so docW = (455 - 65 - 70) / 2 = 160.
            var tabW = documentBuilder.PageSetup.PageWidth - documentBuilder.PageSetup.LeftMargin -
                       documentBuilder.PageSetup.RightMargin;
            var docW = (tabW - 65F - 70F) / 2F;

            // If no image item references this id, no rows are written.
            var imageItems = from x in reportDataService.GetImagesReportItems() 
                             where x.RequirementRefs.Contains(assessmentItem.Id) 
                             select x;

            foreach (var reportItem in imageItems)
            {
                documentBuilder.InsertCell();
                // The template is applied after InsertCell so that it styles the new cell. The
                // width, cleared borders and merge reset then override whatever the template set.
                tableStyles.SetBuilderFromTemplate(
                    documentBuilder,
                    GetTemplateKey("Number", assessmentItem));
                documentBuilder.CellFormat.Width = 65F;
                documentBuilder.CellFormat.Borders.Top.ClearFormatting();
                documentBuilder.CellFormat.Borders.Bottom.ClearFormatting();
                documentBuilder.CellFormat.HorizontalMerge = CellMerge.None;
                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(
                    documentBuilder, 
                    GetTemplateKey("DocumentName", assessmentItem));
                documentBuilder.CellFormat.Width = docW;
                // Clearing this right border, together with the left border of the next cell,
                // makes the two middle cells read as one area.
                documentBuilder.CellFormat.Borders.Right.ClearFormatting();

                // The field name is "Image:" followed by the item's merge-field name. The \*
                // MERGEFORMAT switch keeps the formatting applied to the field when it is updated.
                documentBuilder.InsertField(string.Format("MERGEFIELD Image:{0} \\* MERGEFORMAT", reportItem.GetMergefieldName()));
                
                //Insert another Cell, but without ending current row
                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(
                    documentBuilder, 
                    GetTemplateKey("Motivation", assessmentItem));
                documentBuilder.CellFormat.Width = docW;
                documentBuilder.CellFormat.Borders.Left.ClearFormatting();

                if (!String.IsNullOrEmpty(reportItem.Name))
                {
                    // The name is written bold in its own paragraph, and bold is turned off again
                    // before the description.
                    documentBuilder.Font.Bold = true;
                    documentBuilder.Writeln(reportItem.Name);
                    documentBuilder.Bold = false;
                }

                if (!String.IsNullOrEmpty(reportItem.Description))
                    documentBuilder.Writeln(reportItem.Description);

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(
                    documentBuilder, 
                    GetTemplateKey("Verdict", assessmentItem));
                // Mirrors the number cell: fixed width, no top or bottom border, no horizontal
                // merge.
                documentBuilder.CellFormat.Width = 70F;
                documentBuilder.CellFormat.Borders.Top.ClearFormatting();
                documentBuilder.CellFormat.Borders.Bottom.ClearFormatting();
                documentBuilder.CellFormat.HorizontalMerge = CellMerge.None;
                // Closes the current row, so the next item's first InsertCell starts a new row.
                documentBuilder.EndRow();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Example: "Verdict" with a VerdictCode that formats as 2 gives "Verdict2Title" when the
        /// item has child requirements, and "Verdict2" when it does not.
        /// </summary>
        private static string GetTemplateKey(string templateKeyBase, AssessmentItem reportItem)
        {
            Contract.Requires(!String.IsNullOrEmpty(templateKeyBase), "templateKeyBase is null or empty.");
            Contract.Requires(reportItem != null, "reportItem is null.");

            var key = String.Format(
                "{0}{1}{2}",
                templateKeyBase,
                reportItem.VerdictCode,
                reportItem.HasChildRequirements ? "Title" : String.Empty);
            return key;
        }

        #endregion
    }
}
