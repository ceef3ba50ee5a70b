/*
 * Builds an Aspose.Words table of assessment items: a heading row of captions, then one row per
 * item with number, requirement, optional motivation and verdict cells. Merge reads the report
 * options and items from the report data service, sets row formatting on the builder and derives
 * the width of the text columns from the usable page width. Each cell is styled through a
 * tableStyles template whose key joins a base name, the item's verdict code and a "Title" suffix
 * for items with child requirements. Requirement content comes from AssessmentMergeFieldHelper's
 * driver, which calls back into the title and content builders below. After each row, every
 * extension may add content, and if the builder's current paragraph changed, the bottom borders of
 * that row's number and verdict cells are cleared.
 */
using System.Diagnostics.Contracts;
using Aspose.Words;
using Aspose.Words.Tables;

namespace Valrozo.ReqMan.Reporting
{

    /// <summary>
    /// A merge field that prints all current assessment items into a full assessment block as a word 2007 table.
    /// Usually called "AssessmentResult".
    /// </summary>
    public class AssessmentFullPrintMergeField : IPrintMergeField
    {

        /// <summary>
        /// One converter per instance, reused across Merge calls;
        /// BuildAssessmentTableRequirementContent uses it to write requirement content into the
        /// current cell.
        /// </summary>
        private readonly XamlDocumentToAsposeDocumentConvertor textConvertor = new XamlDocumentToAsposeDocumentConvertor();

        /// <summary>
        /// The field name.
        /// </summary>
        public string FieldName
        {
            get { return "AssessmentResult"; }
        }

        /// <summary>
        ///  Merges the current merge field using the specified documentBuilder and table styles.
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

            ReportOptions reportOptions = reportDataService.GetReportOptions();
            System.Collections.Generic.IEnumerable<AssessmentItem> assessmentItems = reportDataService.GetAssessmentItems();

            // These settings stay on the builder's row format and apply to every row inserted
            // afterwards, including the heading row.
            var rowFormat = documentBuilder.RowFormat;
            rowFormat.Borders.LineWidth = 1.0;
            rowFormat.AllowAutoFit = true;
            rowFormat.AllowBreakAcrossPages = true;

            // Usable width between the margins, in points; all cell widths below are fitted into
            // it.
            double pageWidth = documentBuilder.PageSetup.PageWidth - documentBuilder.PageSetup.LeftMargin - documentBuilder.PageSetup.RightMargin;
            double textColumnWidth;

            // Example: with a usable width of 451, showing motivation gives (451 - 65 - 70) / 2 =
            // 158 for each text column, and hiding it gives 316 for the requirement column alone.
            if (reportOptions.IncludeMotivationText) {
                // 65 for "nr" column, 70 for verdict column, the rest is divided by 2
                textColumnWidth = (pageWidth - 65 - 70) / 2;
            } else {
                // 65 for "nr" column, 70 for verdict column, the rest is for requirement text
                textColumnWidth = (pageWidth - 65 - 70);
            }

            documentBuilder.StartTable();

            #region Print header row

            // HeadingFormat marks this row as a heading row that repeats at the top of each page;
            // it is switched off again before the content rows so only this row repeats.
            rowFormat.HeadingFormat = true;

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "NumberCaption");
            // Width is assigned after the template is applied, so the fixed 65 replaces any width
            // the template may set.
            documentBuilder.CellFormat.Width = 65;
            documentBuilder.Write(staticText.TryGetValue("ChecklistNumberCaption"));

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "RequirementCaption");
            documentBuilder.CellFormat.Width = textColumnWidth;
            documentBuilder.Write(staticText.TryGetValue("ChecklistRequirementCaption"));

            // The motivation caption appears only when the motivation column exists, matching the
            // width split above.
            if (reportOptions.IncludeMotivationText) {
                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "MotivationCaption");
                documentBuilder.CellFormat.Width = textColumnWidth;
                documentBuilder.Write(staticText.TryGetValue("ChecklistMotivationCaption"));
            }

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "VerdictCaption");
            documentBuilder.CellFormat.Width = 70;
            documentBuilder.Write(staticText.TryGetValue("ChecklistVerdictCaption"));

            documentBuilder.EndRow();

            #endregion

            #region Print content rows

            // Content rows must not repeat as headings.
            rowFormat.HeadingFormat = false;

            // print each assessment item as a row
            foreach (AssessmentItem assessmentItem in assessmentItems) {

                #region Number --------------------------------------------------

                // Print the number cell
                var numberCell = documentBuilder.InsertCell();
                // Example: base "Number" with verdict code "A" on an item that has child
                // requirements gives the template key "NumberATitle"; without children it gives
                // "NumberA".
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Number", assessmentItem));
                documentBuilder.CellFormat.Width = 65;
                // The builder's cell format carries over from the previously inserted cell, so the
                // merge setting is reset explicitly.
                documentBuilder.CellFormat.HorizontalMerge = CellMerge.None;
                documentBuilder.Write(assessmentItem.Number ?? string.Empty);

                #endregion ------------------------------------------------------

                #region Requirement ---------------------------------------------

                // Print the requirement cell
                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Requirement", assessmentItem));
                documentBuilder.CellFormat.Width = textColumnWidth;

                // When the helper asks for it, this cell starts a horizontal merge (First) and the
                // motivation cell continues it (Previous), so the requirement content spans both
                // text columns; without a motivation column there is nothing to merge with.
                if (reportOptions.IncludeMotivationText && AssessmentMergeFieldHelper.MustMergeRequirementAndCommentColumns(assessmentItem)) {
                    documentBuilder.CellFormat.HorizontalMerge = CellMerge.First;
                } else {
                    documentBuilder.CellFormat.HorizontalMerge = CellMerge.None;
                }

                // The driver decides from the item, its type and IncludeRequirementText whether to
                // write a title, content or both.
                this.BuildRequirementContent(documentBuilder, assessmentItem, assessmentItem.Type, reportOptions.IncludeRequirementText);

                #endregion ------------------------------------------------------

                #region Motivation ----------------------------------------------

                // Print the motivation cell
                if (reportOptions.IncludeMotivationText) {
                    documentBuilder.InsertCell();
                    tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Motivation", assessmentItem));
                    documentBuilder.CellFormat.Width = textColumnWidth;

                    // A cell continuing the merge gets no text of its own; Remarks are written
                    // only into an unmerged motivation cell, with null written as an empty string.
                    if (reportOptions.IncludeMotivationText && AssessmentMergeFieldHelper.MustMergeRequirementAndCommentColumns(assessmentItem)) {
                        documentBuilder.CellFormat.HorizontalMerge = CellMerge.Previous;
                    } else {
                        documentBuilder.CellFormat.HorizontalMerge = CellMerge.None;
                        documentBuilder.Write(assessmentItem.Remarks ?? string.Empty);
                    }
                }

                #endregion ------------------------------------------------------

                #region Verdict -------------------------------------------------

                // Print the verdict cell
                var verdictCell = documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Verdict", assessmentItem));
                documentBuilder.CellFormat.Width = 70;
                // Reset so the verdict cell never joins the merge started in the requirement cell.
                documentBuilder.CellFormat.HorizontalMerge = CellMerge.None;
                documentBuilder.Write(assessmentItem.VerdictText ?? string.Empty);

                documentBuilder.EndRow();

                #endregion ------------------------------------------------------

                // Captured after EndRow and before the extensions run, so a reference comparison
                // afterwards shows whether they moved the builder to another paragraph.
                var currentParagraph = documentBuilder.CurrentParagraph;

                #region Extensions
                // Each extension runs once per item, in enumeration order, with the same builder,
                // after that item's row is finished.
                foreach (IPrintMergeFieldExtension extension in extensions) {
                    extension.Extend(assessmentItem, documentBuilder, reportDataService, tableStyles, staticText);
                }
                #endregion
                
                // check if a new paragraph was created in table processing
                if (!object.ReferenceEquals(documentBuilder.CurrentParagraph, currentParagraph)) {
                    // Only the bottom borders of the number and verdict cells of this item's row
                    // are cleared; the requirement and motivation cells keep theirs.
                    numberCell.CellFormat.Borders.Bottom.ClearFormatting();
                    verdictCell.CellFormat.Borders.Bottom.ClearFormatting();
                }

                // Resets the builder's vertical merge so that no setting left on it carries into
                // the next item's cells.
                documentBuilder.CellFormat.VerticalMerge = CellMerge.None;
            }
            #endregion
            // With no assessment items, the table holds only the heading row.
            documentBuilder.EndTable();
        }

        #region Helpers

        /// <summary>
        /// Writes the title as plain text at the builder's position; a null title is written as an
        /// empty string.
        /// </summary>
        private static void BuildAssessmentTableRequirementTitle(DocumentBuilder builder, string content, bool makeStrong){
            builder.Write(content ?? string.Empty);
        }

        private static string GetTemplateKey(string templateKeyBase, AssessmentItem reportItem)
        {
            // Shared by every row cell so that styles can differ per verdict code and between
            // parent ("Title") and leaf requirements.
            return string.Format("{0}{1}{2}", templateKeyBase, reportItem.VerdictCode, reportItem.HasChildRequirements ? "Title" : string.Empty);
        }

        /// <summary>
        /// The converter writes the content at the builder's position, which may leave an empty
        /// end-of-cell paragraph; that paragraph is removed so the cell does not end with a blank
        /// line.
        /// </summary>
        private void BuildAssessmentTableRequirementContent(DocumentBuilder builder, string content){

            textConvertor.Convert(builder, content);

            // removing empty cell paragraphs no longer needed
            Paragraph paragraph = builder.CurrentParagraph;
            if (paragraph.IsEndOfCell && paragraph.ChildNodes.Count == 0){
                paragraph.Remove();
            }
        }

        /// <summary>
        /// Binds both builders to this document builder as delegates and hands them to the driver,
        /// which chooses which to call and with what content.
        /// </summary>
        private void BuildRequirementContent(DocumentBuilder builder, AssessmentItem item, AssessmentItemType type, bool showRequirementContent){
            System.Action<string, bool> buildTitleAction = (content, makeStrong) =>
                BuildAssessmentTableRequirementTitle(builder, content, makeStrong);
            System.Action<string> buildContentAction = (content) =>
                BuildAssessmentTableRequirementContent(builder, content);
            AssessmentMergeFieldHelper.CreateRequirementContentDriver(item, type, showRequirementContent, buildTitleAction, buildContentAction);
        }

        #endregion
    }
}
