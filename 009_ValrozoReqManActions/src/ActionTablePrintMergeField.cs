/*
 * Writes the full action list into a Word document through Aspose.Words as a single table: a
 * heading row of captions from static text, then one row per action from the report data. Merge
 * sets shared row formatting on the builder, opens the table, and calls CreateHeader and then
 * CreateBody. Both lay out the same five columns in the same order and at the same widths, so a
 * column change has to be made in both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Aspose.Words;
using Aspose.Words.Tables;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.Actions
{
    internal class ActionTablePrintMergeField : IPrintMergeField
    {
        private readonly string fieldName;

        public ActionTablePrintMergeField(string fieldName)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(fieldName));

            this.fieldName = fieldName;
        }

        public string FieldName
        {
            get { return fieldName; }
        }

        public void Merge(DocumentBuilder documentBuilder, ReportDataService reportDataService, TableStyles tableStyles, StaticText staticText, IEnumerable<IPrintMergeFieldExtension> extensions)
        {
            // Usable width is the page width minus both margins. The completed and requirement
            // columns get fixed widths, and the other three share what is left. For example, a 595
            // pt page with 72 pt margins leaves 451. Taking away 70 and 65 leaves 316, split into
            // description 158, priority 79 and assigned-to 79.
            double pageWidth = documentBuilder.PageSetup.PageWidth - documentBuilder.PageSetup.LeftMargin - documentBuilder.PageSetup.RightMargin;
            double RequirementColumnWidth = 70;
            double CompletedColumnWidth = 65;
            double autoSizeCellsWidth = pageWidth - RequirementColumnWidth - CompletedColumnWidth;

            // These settings are made on the builder's row format, so they apply to every row the
            // builder inserts after this point, header and body alike.
            RowFormat rowFormat = documentBuilder.RowFormat;
            rowFormat.Borders.LineWidth = 1;
            rowFormat.AllowAutoFit = true;
            rowFormat.AllowBreakAcrossPages = true;

            documentBuilder.StartTable();

            CreateHeader(documentBuilder, tableStyles, staticText, CompletedColumnWidth, RequirementColumnWidth, autoSizeCellsWidth, rowFormat);

            CreateBody(documentBuilder, tableStyles, reportDataService.GetActionReportItems(), staticText.TryGetValue("ActionCompletedYes"), staticText.TryGetValue("ActionCompletedNo"), CompletedColumnWidth, RequirementColumnWidth, autoSizeCellsWidth);

            documentBuilder.EndTable();
        }

        /// <summary>
        /// Emits one row per action, with columns in the order completed, description, priority,
        /// assigned to, requirement. Each cell takes its style from a template named for its column
        /// and then has its width overridden. Null text fields are written as empty strings, so
        /// every row still gets all five cells.
        /// </summary>
        private static void CreateBody(DocumentBuilder documentBuilder, TableStyles tableStyles, IEnumerable<ActionReportItem> actionReportItems, string yesText, string noText, double CompletedColumnWidth, double RequirementColumnWidth, double autoSizeCellsWidth)
        {
            foreach (var actionItem in actionReportItems)
            {
                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "ActionCompleted");
                documentBuilder.CellFormat.Width = CompletedColumnWidth;
                // Completed is shown as the yes or no text that Merge looked up, not as a raw
                // boolean.
                documentBuilder.Write(actionItem.Completed ? yesText : noText);

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "ActionDescription");
                documentBuilder.CellFormat.Width = autoSizeCellsWidth * 0.5;
                documentBuilder.Write(actionItem.Description ?? string.Empty);

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "ActionPriority");
                documentBuilder.CellFormat.Width = autoSizeCellsWidth * 0.25;
                documentBuilder.Write(actionItem.Priority ?? string.Empty);

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "ActionAssignedTo");
                documentBuilder.CellFormat.Width = autoSizeCellsWidth * 0.25;
                documentBuilder.Write(actionItem.ResponsiblePerson ?? string.Empty);

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "ActionRequirement");
                documentBuilder.CellFormat.Width = RequirementColumnWidth;
                documentBuilder.Write(actionItem.Requirement ?? string.Empty);

                documentBuilder.EndRow();
            }
        }

        /// <summary>
        /// Builds the caption row with the same widths as the body rows. Each caption template uses
        /// the body template name with a Caption suffix.
        /// </summary>
        private static void CreateHeader(DocumentBuilder documentBuilder, TableStyles tableStyles, StaticText staticText, double CompletedColumnWidth, double RequirementColumnWidth, double autoSizeCellsWidth, RowFormat rowFormat)
        {
            // HeadingFormat marks the row as a table heading, which Aspose.Words repeats at the
            // top of each page the table spans.
            rowFormat.HeadingFormat = true;

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "ActionCompletedCaption");
            documentBuilder.CellFormat.Width = CompletedColumnWidth;
            documentBuilder.Write(staticText.TryGetValue("ActionCompleted"));

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "ActionDescriptionCaption");
            documentBuilder.CellFormat.Width = autoSizeCellsWidth * 0.5;
            documentBuilder.Write(staticText.TryGetValue("ActionDescription"));

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "ActionPriorityCaption");
            documentBuilder.CellFormat.Width = autoSizeCellsWidth * 0.25;
            documentBuilder.Write(staticText.TryGetValue("ActionPriority"));

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "ActionAssignedToCaption");
            documentBuilder.CellFormat.Width = autoSizeCellsWidth * 0.25;
            documentBuilder.Write(staticText.TryGetValue("ActionAssignedTo"));

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "ActionRequirementCaption");
            documentBuilder.CellFormat.Width = RequirementColumnWidth;
            documentBuilder.Write(staticText.TryGetValue("ActionRequirement"));

            documentBuilder.EndRow();

            // Turned off again before CreateBody runs. Otherwise every action row would also be
            // marked as a heading row.
            rowFormat.HeadingFormat = false;
        }
    }
}
