/*
 * Adds one four-cell row per action to an existing Word table for an assessment item, taking the
 * actions linked to that item by RequirementId. The cells reuse the item's own style templates,
 * which GetTemplateKey picks from the verdict code and from whether the item has child
 * requirements, so the action rows match the requirement row. The outer cells are fixed at 65 and
 * 70 points and lose their top and bottom borders. The middle two split the remaining width, with
 * the border between them cleared.
 */
using System.Diagnostics.Contracts;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.Actions
{
    internal class ActionTablePrintMergeFieldExtension : IPrintMergeFieldExtension
    {
        private readonly string fieldName;

        public ActionTablePrintMergeFieldExtension(string fieldName)
        {
            Contract.Requires(!string.IsNullOrEmpty(fieldName));

            this.fieldName = fieldName;
        }

        public string FieldName
        {
            get { return fieldName; }
        }

        public void Extend(object currentItem, DocumentBuilder documentBuilder, ReportDataService reportDataService, TableStyles tableStyles, StaticText staticText)
        {
            var reportOptions = reportDataService.GetReportOptions();

            var reportItem = currentItem as AssessmentItem;
            if (reportItem == null) { return; }

            // Row settings are made on the builder before any cell is inserted, so every action
            // row added below picks them up.
            RowFormat rowFormat = documentBuilder.RowFormat;
            rowFormat.Borders.LineWidth = 1;
            rowFormat.AllowAutoFit = true;
            rowFormat.AllowBreakAcrossPages = true;

            double pageWidth = documentBuilder.PageSetup.PageWidth - documentBuilder.PageSetup.LeftMargin - documentBuilder.PageSetup.RightMargin;
            // Uses the same column scheme as the full action table: 65 and 70 points fixed, with
            // the rest halved. A 451 pt usable width gives 158 points to each middle cell.
            double requirmentWidth = (pageWidth - 65 - 70) / 2;

            var actions = reportDataService.GetActionReportItems().Where(x => x.RequirementId == reportItem.Id);
            foreach (var action in actions)
            {
                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Number", reportItem));
                documentBuilder.CellFormat.Width = 65;
                documentBuilder.CellFormat.Borders.Top.ClearFormatting();
                documentBuilder.CellFormat.Borders.Bottom.ClearFormatting();
                // The builder's cell format carries over between cells, so any merge state left
                // from earlier cells is cleared here.
                documentBuilder.CellFormat.HorizontalMerge = CellMerge.None;

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Requirement", reportItem));
                documentBuilder.CellFormat.Width = requirmentWidth;
                documentBuilder.CellFormat.Borders.Right.ClearFormatting();
                
                // Bold is switched on only for the heading line and then off again, because the
                // font setting stays on the builder for later text.
                documentBuilder.Font.Bold = true;
                documentBuilder.Writeln(staticText.TryGetValue("ActionName"));
                documentBuilder.Font.Bold = false;
                if (!string.IsNullOrEmpty(action.Description))
                {
                    documentBuilder.Writeln(action.Description);
                }

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Motivation", reportItem));
                documentBuilder.CellFormat.Width = requirmentWidth;
                documentBuilder.CellFormat.Borders.Left.ClearFormatting();
                if (!string.IsNullOrEmpty(action.ResponsiblePerson))
                {
                    documentBuilder.Font.Italic = true;
                    documentBuilder.Writeln(action.ResponsiblePerson);
                    documentBuilder.Font.Italic = false;
                }
                if (!string.IsNullOrEmpty(action.Priority))
                {
                    documentBuilder.Font.Italic = true;
                    documentBuilder.Writeln(action.Priority);
                    documentBuilder.Font.Italic = false;
                }
                // Responsible person, priority and the completed marker are each written as an
                // italic line only when present, so this cell can stay empty.
                if (action.Completed)
                {
                    documentBuilder.Font.Italic = true;
                    documentBuilder.Writeln(staticText.TryGetValue("ActionCompleted"));
                    documentBuilder.Font.Italic = false;
                }

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, GetTemplateKey("Verdict", reportItem));
                documentBuilder.CellFormat.Width = 70;
                documentBuilder.CellFormat.Borders.Top.ClearFormatting();
                documentBuilder.CellFormat.Borders.Bottom.ClearFormatting();
                documentBuilder.CellFormat.HorizontalMerge = CellMerge.None;

                documentBuilder.EndRow();
            }
        }

        /// <summary>
        /// Builds the template key by joining the base name, the verdict code and, for items with
        /// child requirements, the suffix Title. For example, a base of Requirement with verdict
        /// code 2 on a parent item gives Requirement2Title.
        /// </summary>
        private static string GetTemplateKey(string templateKeyBase, AssessmentItem reportItem)
        {
            return string.Format("{0}{1}{2}", templateKeyBase, reportItem.VerdictCode, reportItem.HasChildRequirements ? "Title" : string.Empty);
        }
    }

}
