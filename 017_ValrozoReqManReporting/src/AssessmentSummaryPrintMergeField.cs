/*
 * Builds a compact Aspose.Words table that lists assessment items as number and verdict pairs,
 * four pairs per row. Merge sets row formatting, splits the usable page width into eight equal
 * columns, writes one heading row of four repeated caption pairs, and then asks
 * AssessmentMergeFieldHelper for a matrix four items wide, restricted to leaf requirements when
 * onlyLeafes is set. Each matrix row becomes one table row; cells holding an item are styled by a
 * key built from a base name, the item's verdict code and a "Title" suffix for items with child
 * requirements, while empty slots use the "ShortNumberEmpty" and "ShortVerdictEmpty" templates.
 * The field name comes from the constructor, so instances can carry different names.
 */
using System.Diagnostics.Contracts;
using Aspose.Words.Tables;
using Aspose.Words.Fonts;
using Aspose.Words;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    /// A merge field that prints all current assessment items into a short assessment block as a word 2007 table.
    /// Usually called "ShortAssessmentResult".
    /// </summary>
    public class AssessmentSummaryPrintMergeField : IPrintMergeField
    {
        /// <summary>
        /// Returned by FieldName.
        /// </summary>
        private readonly string fieldName;
        /// <summary>
        /// Passed to the matrix helper to limit the table to leaf requirements.
        /// </summary>
        private readonly bool onlyLeafes;
        
        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="fieldName">The field name. E.g. "AssessmentResult".</param>
        /// <param name="onlyLeafes">Only include leaf requirements.</param>
        public AssessmentSummaryPrintMergeField(string fieldName, bool onlyLeafes)
        {
            // A null or empty name is rejected, since FieldName returns this value.
            Contract.Requires<System.ArgumentException>(!string.IsNullOrEmpty(fieldName), "fieldName is null or empty.");
            this.fieldName = fieldName;
            this.onlyLeafes = onlyLeafes;
        }

        /// <summary>
        /// The field name.
        /// </summary>
        public string FieldName
        {
            get { return this.fieldName; }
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

            RowFormat rowFormat = documentBuilder.RowFormat;
            rowFormat.Borders.LineWidth = 1.0;
            // With HeightRule.Auto the row height follows its content.
            rowFormat.Height = 10;
            rowFormat.HeightRule = HeightRule.Auto;

            double pageWidth = documentBuilder.PageSetup.PageWidth - documentBuilder.PageSetup.LeftMargin - documentBuilder.PageSetup.RightMargin;
            // Four number and verdict pairs make eight columns; for example, a usable width of 451
            // points gives 56.375 per column.
            double columnWidth = pageWidth / 8;
            
            documentBuilder.StartTable();
            
            #region Print header row
            
            // The heading row repeats at the top of each page; it is switched off before the
            // content rows.
            rowFormat.HeadingFormat = true;
            // Four times for short table
            for (int i = 0; i <= 3; i++) {
                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "ShortNumberCaption");
                documentBuilder.CellFormat.Width = columnWidth;
                documentBuilder.Write(staticText.TryGetValue("ChecklistNumberCaption"));

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "ShortVerdictCaption");
                documentBuilder.CellFormat.Width = columnWidth;
                documentBuilder.Write(staticText.TryGetValue("ChecklistVerdictCaption"));
            }
            documentBuilder.EndRow();

            #endregion

            #region Print content rows
            
            rowFormat.HeadingFormat = false;
            System.Collections.Generic.IEnumerable<AssessmentItem> assessmentItems = reportDataService.GetAssessmentItems();
            // The matrix has four columns; slots with no item hold null, which the loop below
            // writes as empty styled cells.
            AssessmentItem[,] matrix = AssessmentMergeFieldHelper.CreateMatrixForShortAssessmentTable(assessmentItems, 4, onlyLeafes);
            var rows = matrix.GetLength(0);
            var cols = matrix.GetLength(1);
            for (int row = 0; row < rows; row++) {
                for (int col = 0; col < cols; col++) {
                    var currentItem = matrix[row, col];
                    documentBuilder.InsertCell();
                    // The number and verdict cells are checked separately, so an item with a
                    // number but no verdict text gets a styled number cell next to an empty
                    // verdict cell.
                    if(currentItem != null && currentItem.Number != null) {
                        tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("ShortNumber", currentItem));
                        documentBuilder.CellFormat.Width = columnWidth;
                        documentBuilder.Write(currentItem.Number);
                    } else {
                        tableStyles.SetBuilderFromTemplate(documentBuilder, "ShortNumberEmpty");
                        documentBuilder.CellFormat.Width = columnWidth;
                        documentBuilder.Write(string.Empty);
                    }
                    documentBuilder.InsertCell();
                    if(currentItem != null && currentItem.VerdictText != null) {
                        tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("ShortVerdict", currentItem));
                        documentBuilder.CellFormat.Width = columnWidth;
                        documentBuilder.Write(currentItem.VerdictText);
                    } else {
                        tableStyles.SetBuilderFromTemplate(documentBuilder, "ShortVerdictEmpty");
                        documentBuilder.CellFormat.Width = columnWidth;
                        documentBuilder.Write(string.Empty);
                    }
                }
                // Each row ends after eight cells, that is, four items.
                documentBuilder.EndRow();
            }
            // If the matrix has no rows, the table holds only the heading row.
            documentBuilder.EndTable();
            #endregion
        }

        /// <summary>
        /// Example: base "ShortNumber" with verdict code "B" on an item without child requirements
        /// gives "ShortNumberB", and with children gives "ShortNumberBTitle".
        /// </summary>
        private static string GetTemplateKey(string templateKeyBase, AssessmentItem reportItem) {
            return string.Format("{0}{1}{2}", templateKeyBase, reportItem.VerdictCode, reportItem.HasChildRequirements ? "Title" : string.Empty);
        }
    }
}
