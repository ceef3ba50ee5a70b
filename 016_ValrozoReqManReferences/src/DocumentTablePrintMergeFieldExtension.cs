/*
 * Builds Word table rows for one assessment item, adding one row per non-image reference whose
 * requirement references contain that item's id. Each row has four cells: a 65-point number cell,
 * a reference cell with the document label, type, bibliography and link, a description cell, and a
 * 70-point verdict cell. The two middle cells share the rest of the page width equally. Cell
 * styles come from templates keyed by the item's verdict code and by whether it has child
 * requirements. Rows are ended here, but no table is started or ended, so the caller does that.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.References
{
    /// <summary>
    /// Merge-field extension that writes reference rows at the builder's current position.
    /// </summary>
    internal class DocumentTablePrintMergeFieldExtension : IPrintMergeFieldExtension
    {
        private readonly string fieldName;

        /// <summary>
        /// The field name is required and is fixed for the object's lifetime.
        /// </summary>
        public DocumentTablePrintMergeFieldExtension(string fieldName)
        {
            Contract.Requires(!string.IsNullOrEmpty(fieldName), "fieldName is null or empty.");
            this.fieldName = fieldName;
        }

        public string FieldName
        {
            get { return fieldName; }
        }

        public void Extend(object currentItem, DocumentBuilder documentBuilder, ReportDataService reportDataService, TableStyles tableStyles, StaticText staticText)
        {
            Contract.Requires(documentBuilder != null, "documentBuilder is null.");
            Contract.Requires(reportDataService != null, "reportDataService is null.");
            Contract.Requires(tableStyles != null, "tableStyles is null.");
            Contract.Requires(staticText != null, "staticText is null.");

            var reportOptions = reportDataService.GetReportOptions();
            // Any item that is not an AssessmentItem, including null, makes this write nothing.
            var assessmentItem = currentItem as AssessmentItem;

            if (assessmentItem == null)
                return;

            // The row format is set once before the loop, so every row written below shares it.
            var rowFormat = documentBuilder.RowFormat;
            rowFormat.Borders.LineWidth = 1;
            rowFormat.AllowAutoFit = true;
            rowFormat.AllowBreakAcrossPages = true;

            // Page width minus the side margins, for example 595 - 72 - 72 = 451 points.
            var availableWidth = documentBuilder.PageSetup.PageWidth - documentBuilder.PageSetup.LeftMargin - documentBuilder.PageSetup.RightMargin;
            // Removes the fixed 65 and 70 point cells and halves the rest, so 451 gives (451 -
            // 135) / 2 = 158 points for each middle cell.
            var otherWidth = (availableWidth - 65 - 70) / 2;
            // Only document references whose RequirementRefs hold this item's Id are kept. The
            // query runs when the loop enumerates it.
            var referenceReportItems = reportDataService.GetDocumentReportItems().Where(x => x.RequirementRefs.Contains(assessmentItem.Id));

            foreach (var referenceItem in referenceReportItems)
            {
                documentBuilder.InsertCell();
                // The template is applied first, so the width, border and merge settings below
                // override it.
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Number", assessmentItem));
                documentBuilder.CellFormat.Width = 65;
                documentBuilder.CellFormat.Borders.Top.ClearFormatting();
                documentBuilder.CellFormat.Borders.Bottom.ClearFormatting();
                documentBuilder.CellFormat.HorizontalMerge = CellMerge.None;

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Requirement", assessmentItem));
                documentBuilder.CellFormat.Width = otherWidth;
                // Clearing this right border, together with the next cell's left border, makes the
                // reference and description cells look like one area.
                documentBuilder.CellFormat.Borders.Right.ClearFormatting();

                documentBuilder.Font.Bold = true;
                // The bold label and the optional reference type in parentheses share one line.
                // Both branches end the line and turn bold off.
                documentBuilder.Write(staticText.TryGetValue("DocumentName"));

                if (!string.IsNullOrEmpty(referenceItem.ReferenceType))
                {
                    documentBuilder.Writeln(string.Format(" ({0})", referenceItem.ReferenceType));
                    documentBuilder.Bold = false;
                }
                else
                {
                    documentBuilder.Font.Bold = false;
                    documentBuilder.Writeln();
                }

                var appendix = referenceItem.GetBibliography();

                if (!string.IsNullOrEmpty(appendix))
                {
                    documentBuilder.Writeln(appendix);
                }

                // The print URI is the link target, and the file name or URL is the visible text.
                var printUri = referenceItem.GetPrintUri();

                if (!string.IsNullOrEmpty(printUri))
                {
                    // The font colour is saved and restored around the link, but underline is
                    // reset to None rather than restored.
                    var currentFontColor = documentBuilder.Font.Color;
                    documentBuilder.Font.Color = Color.Blue;
                    documentBuilder.Font.Underline = Underline.Single;
                    documentBuilder.InsertHyperlink(referenceItem.GetFileNameOrUrl(), printUri, false);
                    documentBuilder.Font.Color = currentFontColor;
                    documentBuilder.Font.Underline = Underline.None;
                }

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Motivation", assessmentItem));
                documentBuilder.CellFormat.Width = otherWidth;
                documentBuilder.CellFormat.Borders.Left.ClearFormatting();

                if (!string.IsNullOrEmpty(referenceItem.Description))
                {
                    documentBuilder.Writeln(referenceItem.Description);
                }

                // The verdict cell mirrors the number cell: fixed width, no top or bottom border
                // and no horizontal merge. EndRow then closes the row.
                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Verdict", assessmentItem));
                documentBuilder.CellFormat.Width = 70;
                documentBuilder.CellFormat.Borders.Top.ClearFormatting();
                documentBuilder.CellFormat.Borders.Bottom.ClearFormatting();
                documentBuilder.CellFormat.HorizontalMerge = CellMerge.None;
                documentBuilder.EndRow();
            }
        }

        /// <summary>
        /// Joins the base name, the verdict code and, for items with child requirements, "Title".
        /// For example, "Number" with verdict code "A" and children gives "NumberATitle".
        /// </summary>
        private static string GetTemplateKey(string templateKeyBase, AssessmentItem reportItem)
        {
            return string.Format("{0}{1}{2}", templateKeyBase, reportItem.VerdictCode, reportItem.HasChildRequirements ? "Title" : string.Empty);
        }
    }
}
