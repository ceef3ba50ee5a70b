/*
 * Builds a five-column Aspose.Words table of reference documents at the builder's current
 * position. Merge computes the page width between the margins and gives the first and last columns
 * fixed widths. It splits what is left 42/43/15 among the three middle columns. It then sets the
 * row format, starts the table, and has CreateHeader and CreateBody write their rows with the same
 * widths so the columns line up, before ending the table. Both helpers rely on the builder's
 * current table state, so they must run between StartTable and EndTable, header first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Drawing;
using Aspose.Words;
using Aspose.Words.Tables;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.References
{
    /// <summary>
    /// Print merge field whose FieldName is fixed at construction and which fills that field with
    /// the reference documents table.
    /// </summary>
    internal class DocumentTablePrintMergeField : IPrintMergeField
    {
        private readonly string fieldName;

        public DocumentTablePrintMergeField(String fieldName)
        {
            Contract.Requires(!String.IsNullOrEmpty(fieldName));

            this.fieldName = fieldName;
        }

        public string FieldName
        {
            get { return this.fieldName; }
        }

        public void Merge(DocumentBuilder documentBuilder, ReportDataService reportDataService,
                          TableStyles tableStyles, StaticText staticText,
                          IEnumerable<IPrintMergeFieldExtension> extensions)
        {
            Contract.Requires(documentBuilder != null);
            Contract.Requires(reportDataService != null);
            Contract.Requires(tableStyles != null);
            Contract.Requires(staticText != null);
            Contract.Requires(extensions != null);

            //calculate column widths
            var PaperSpace = documentBuilder.PageSetup.PageWidth -
                             documentBuilder.PageSetup.LeftMargin - documentBuilder.PageSetup.RightMargin;
            // These fixed widths are in points, like the page measures. For example, a 595.3pt
            // page with 72pt margins leaves 451.3, and removing 165 and 75 leaves 211.3 for the
            // middle columns.
            var completedColumnWidth = 165;
            var requirementColumnWidth = 75;
            var autoSizeCellsWidth = PaperSpace - completedColumnWidth - requirementColumnWidth;

            // Start creating the table.
            RowFormat rowFormat = documentBuilder.RowFormat;
            // These settings on the builder's RowFormat carry over to the rows inserted after
            // them, header and body alike; breaking across pages lets a long row split instead of
            // moving whole.
            rowFormat.Borders.LineWidth = 1.0;
            rowFormat.AllowAutoFit = true;
            rowFormat.AllowBreakAcrossPages = true;

            documentBuilder.StartTable();

            // Create the header row.
            CreateHeader(documentBuilder, tableStyles, staticText, completedColumnWidth, requirementColumnWidth,
                         autoSizeCellsWidth, rowFormat);

            // Each item returned becomes one body row; an empty sequence leaves a table with only
            // the header row.
            CreateBody(documentBuilder, tableStyles, reportDataService.GetDocumentReportItems(),
                       completedColumnWidth, requirementColumnWidth, autoSizeCellsWidth);

            documentBuilder.EndTable();
        }

        private static void CreateBody(DocumentBuilder documentBuilder, TableStyles tableStyles,
                                       IEnumerable<ReferenceReportItem> documentReportItems,
                                       double CompletedColumnWidth, double RequirementColumnWidth, double autoSizeCellsWidth)
        {
            Contract.Requires(documentBuilder != null);
            Contract.Requires(tableStyles != null);
            Contract.Requires(documentReportItems != null);

            foreach (ReferenceReportItem item in documentReportItems)
            {
                // After StartTable or EndRow, InsertCell begins a new row. The width is assigned
                // after the template, so this computed width is the one the cell keeps.
                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentName");
                documentBuilder.CellFormat.Width = CompletedColumnWidth;
                documentBuilder.Write(item.GetBibliography());

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentFilePath");
                // The 0.42, 0.43 and 0.15 shares add up to 1 and must match the header cells, or
                // body and header columns would differ. With 211.3 left over, they give about
                // 88.7, 90.9 and 31.7.
                documentBuilder.CellFormat.Width = autoSizeCellsWidth*0.42;

                string fileFullPath = String.Empty;
                // A file path wins over a URL; with neither, the shown link text stays empty.
                if (!string.IsNullOrEmpty(item.FilePath))
                {
                    fileFullPath = item.FilePath;
                }
                else if (!string.IsNullOrEmpty(item.URL))
                {
                    fileFullPath = item.URL;
                }
                // The previous colour is saved so the blue link styling does not carry into later
                // cells. Underline is reset to None rather than to its earlier value.
                var oldColor = documentBuilder.Font.Color;
                documentBuilder.Font.Color = Color.Blue;
                documentBuilder.Font.Underline = Underline.Single;
                // The path or URL chosen above is the shown text, and GetPrintUri gives the link
                // target.
                documentBuilder.InsertHyperlink(fileFullPath, item.GetPrintUri(), false);
                documentBuilder.Font.Color = oldColor;
                documentBuilder.Font.Underline = Underline.None;

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentDescription");
                documentBuilder.CellFormat.Width = autoSizeCellsWidth*0.43;
                // Null text fields are written as empty strings so each row keeps all five cells.
                documentBuilder.Write(item.Description ?? String.Empty);

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentCategory");
                documentBuilder.CellFormat.Width = autoSizeCellsWidth*0.15;
                documentBuilder.Write(item.ReferenceType ?? String.Empty);

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentRequirement");
                documentBuilder.CellFormat.Width = RequirementColumnWidth;
                documentBuilder.Write(item.Requirement ?? String.Empty);

                documentBuilder.EndRow();
            }
        }

        private static void CreateHeader(DocumentBuilder documentBuilder, TableStyles tableStyles,
                                         StaticText staticText, double CompletedColumnWidth, double RequirementColumnWidth,
                                         double autoSizeCellsWidth, RowFormat rowFormat)
        {
            Contract.Requires(documentBuilder != null);
            Contract.Requires(tableStyles != null);
            Contract.Requires(staticText != null);
            Contract.Requires(rowFormat != null);

            //создаём заголовки таблицы
            rowFormat.HeadingFormat = true;

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentNameCaption");
            documentBuilder.CellFormat.Width = CompletedColumnWidth;
            // The caption text comes from StaticText keys. The requirement column uses the key
            // "ActionRequirement" and the path column uses "DocumentFileName".
            documentBuilder.Write(staticText.TryGetValue("DocumentName"));

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentFilePathCaption");
            documentBuilder.CellFormat.Width = autoSizeCellsWidth*0.42;
            documentBuilder.Write(staticText.TryGetValue("DocumentFileName"));

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentDescriptionCaption");
            documentBuilder.CellFormat.Width = autoSizeCellsWidth*0.43;
            documentBuilder.Write(staticText.TryGetValue("DocumentDescription"));

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentCategoryCaption");
            documentBuilder.CellFormat.Width = autoSizeCellsWidth*0.15;
            documentBuilder.Write(staticText.TryGetValue("DocumentCategory"));

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentRequirementCaption");
            documentBuilder.CellFormat.Width = RequirementColumnWidth;
            documentBuilder.Write(staticText.TryGetValue("ActionRequirement"));

            // The header row is closed before the heading flag is cleared.
            documentBuilder.EndRow();

            // Without this reset, every body row written next through the shared RowFormat would
            // also be marked as a heading row.
            rowFormat.HeadingFormat = false;
        }
    }
}
