/*
 * Writes a two-column Word table of all image references through Aspose.Words' DocumentBuilder.
 * Merge sets the shared row formatting and starts the table. It then calls CreateHeader, which
 * writes a repeating heading row, and CreateBody, which writes one row per image, and finally
 * closes the table. Both helpers write into the builder's current table and share its RowFormat,
 * so they must run in this order between StartTable and EndTable.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using Valrozo.ReqMan.Reporting;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.References
{    
    class ImageTablePrintMergeField : IPrintMergeField
    {
        private readonly string fieldName;

        public ImageTablePrintMergeField(string fieldName)
        {
            Contract.Requires(!string.IsNullOrEmpty(fieldName));
            
            this.fieldName = fieldName;
        }

        public string FieldName { get { return fieldName; } }

        /// <summary>
        /// The extensions argument is checked for null but is not used here.
        /// </summary>
        public void Merge(DocumentBuilder documentBuilder, ReportDataService reportDataService, TableStyles tableStyles, StaticText staticText, IEnumerable<IPrintMergeFieldExtension> extensions)
        {
            Contract.Requires(documentBuilder != null);
            Contract.Requires(reportDataService != null);
            Contract.Requires(tableStyles != null);
            Contract.Requires(staticText != null);
            Contract.Requires(extensions != null);
            
            // The usable width is the page width minus both margins. For example, a 600-point page
            // with 50-point margins gives 500, so each of the two columns is set to 250.
            var autoSizeCellsWidth = documentBuilder.PageSetup.PageWidth -
                                     documentBuilder.PageSetup.LeftMargin -
                                     documentBuilder.PageSetup.RightMargin;

            var autoSizeCellsWidthOfTheSubTable = autoSizeCellsWidth;

            // RowFormat belongs to the builder and applies to each row it creates next, so these
            // settings reach both the header row and the body rows.
            var builderRowFormat = documentBuilder.RowFormat;
            builderRowFormat.Borders.LineWidth = 1;
            builderRowFormat.AllowAutoFit = true;
            builderRowFormat.AllowBreakAcrossPages = true;
            
            // StartTable must come before the first InsertCell, and EndTable must come after the
            // last EndRow, or the cells will not form one table.
            documentBuilder.StartTable();
            CreateHeader(documentBuilder, tableStyles, staticText, autoSizeCellsWidthOfTheSubTable, builderRowFormat);
            CreateBody(documentBuilder, tableStyles, reportDataService.GetImagesReportItems(), autoSizeCellsWidthOfTheSubTable, staticText);
            documentBuilder.EndTable();
        }

        private static void CreateBody(DocumentBuilder documentBuilder, TableStyles tableStyles,
                                       IEnumerable<ReferenceReportItem> imageReportItems, double autoSizeCellsWidth, StaticText staticText)
        {
            Contract.Requires(documentBuilder != null);
            Contract.Requires(tableStyles != null);
            Contract.Requires(imageReportItems != null);
            Contract.Requires(staticText != null);

            // Each image produces exactly one row of two cells. An empty sequence leaves a table
            // with only the heading row.
            foreach (var imageReferenceDataModel in imageReportItems)
            {
                documentBuilder.InsertCell();
                // The cell style template is applied before the width is set, so the explicit half
                // width overrides any width the template sets.
                tableStyles.SetBuilderFromTemplate(documentBuilder, "DocumentName");
                documentBuilder.CellFormat.Width = autoSizeCellsWidth * 0.5;
                // The Image: prefix marks this as an image merge field for Aspose mail merge, and
                // \* MERGEFORMAT keeps the cell's formatting on the merged result. For example, a
                // merge field name of logo gives MERGEFIELD Image:logo \* MERGEFORMAT.
                documentBuilder.InsertField(string.Format("MERGEFIELD Image:{0} \\* MERGEFORMAT", imageReferenceDataModel.GetMergefieldName()));

                documentBuilder.InsertCell();
                tableStyles.SetBuilderFromTemplate(documentBuilder, "ImageDescription");
                documentBuilder.CellFormat.Width = (autoSizeCellsWidth * 0.5);
                // The name is written on its own line in bold, and bold is switched off again so
                // the description that follows is not bold.
                if (!string.IsNullOrEmpty(imageReferenceDataModel.Name))
                {
                    documentBuilder.Font.Bold = true;
                    documentBuilder.Writeln(imageReferenceDataModel.Name);
                    documentBuilder.Bold = false;
                }
                if (!string.IsNullOrEmpty(imageReferenceDataModel.Description))
                {
                    documentBuilder.Writeln(imageReferenceDataModel.Description);
                }
                // The italic caption and a line break come before the requirement text, so the
                // requirement starts on a new line under its label in the same cell.
                if (!string.IsNullOrEmpty(imageReferenceDataModel.Requirement))
                {
                    documentBuilder.Font.Italic = true;
                    documentBuilder.Write(staticText.TryGetValue("ImageTableRequirementReference"));
                    documentBuilder.Font.Italic = false;
                    documentBuilder.InsertBreak(BreakType.LineBreak);
                    documentBuilder.Write(imageReferenceDataModel.Requirement);
                }

                // EndRow closes the two cells just inserted, so the next InsertCell starts a new
                // row.
                documentBuilder.EndRow();
            }
        }

        private static void CreateHeader(DocumentBuilder documentBuilder, TableStyles tableStyles, StaticText staticText, double autoSizeCellsWidth, RowFormat rowFormat)
        {
            Contract.Requires(documentBuilder != null);
            Contract.Requires(tableStyles != null);
            Contract.Requires(staticText != null);
            Contract.Requires(rowFormat != null);
            
            // HeadingFormat marks the row as a heading that Word repeats at the top of each page
            // the table spans. Setting it back to false afterwards keeps the body rows from
            // repeating as well.
            rowFormat.HeadingFormat = true;

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "ImageNameCaption");
            // Both captions take half of the usable width, which matches the two body cells below
            // them.
            documentBuilder.CellFormat.Width = autoSizeCellsWidth * 0.5;
            documentBuilder.Write(staticText.TryGetValue("ImageTableImage"));

            documentBuilder.InsertCell();
            tableStyles.SetBuilderFromTemplate(documentBuilder, "ImageDescriptionCaption");
            documentBuilder.CellFormat.Width = autoSizeCellsWidth * 0.5;
            documentBuilder.Write(staticText.TryGetValue("ImageTableDescription"));

            documentBuilder.EndRow();

            rowFormat.HeadingFormat = false;
        }
    }
}
