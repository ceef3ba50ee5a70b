/*
 * Reads formatting from template table cells marked by merge fields and applies it to a
 * DocumentBuilder when new cells are written. The constructor scans the document once. It keys
 * cell, font and paragraph formatting by the template name found in each merge field's code, and
 * records a fresh builder's font and paragraph style as defaults. SetBuilderFromTemplate then
 * copies the cached settings for a key. When the key is unknown, it resets the builder to fixed or
 * recorded defaults. Only names listed in the constructor's searchFields are cached.
 */
namespace Valrozo.ReqMan.Reporting
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;

    using Aspose.Words;
    using Aspose.Words.Fields;
    using Aspose.Words.Reporting;
    using Aspose.Words.Tables;

    public class TableStyles
    {
        #region Inner Classes

        /// <summary>
        /// Holds the cell format, field font and paragraph format taken from one template cell.
        /// </summary>
        private class FormattingOptions
        {
            #region Constructors

            public FormattingOptions(CellFormat cellFormat, Font font, ParagraphFormat paragraphFormat)
            {
                Contract.Requires<ArgumentException>(cellFormat != null, "cellFormat is null.");
                Contract.Requires<ArgumentException>(font != null, "font is null.");
                Contract.Requires<ArgumentException>(paragraphFormat != null, "paragraphFormat is null.");

                this.CellFormat = cellFormat;
                this.Font = font;
                this.ParagraphFormat = paragraphFormat;
            }
            #endregion

            #region Properties
            
            public CellFormat CellFormat { get; private set; }

            public Font Font { get; private set; }

            public ParagraphFormat ParagraphFormat { get; private set; }

            #endregion
        }

        #endregion

        #region private field

        private readonly Dictionary<string, FormattingOptions> cellFormattingOptions;
        /// <summary>
        /// Font and paragraph style of a builder created at construction time. The reset methods
        /// restore these when a key is not cached.
        /// </summary>
        private readonly Font defaultFont;
        private readonly Style defaultParagraphStyle;

        #endregion

        #region constructors

        /// <summary>
        /// The document is scanned here, so the template cells must exist before this object is
        /// built.
        /// </summary>
        public TableStyles(Document document, string[] searchFields)
        {
            Contract.Requires<ArgumentException>(document != null, "document is null.");
            Contract.Requires<ArgumentNullException>(searchFields != null && searchFields.Length != 0, "searchFields is null or empty.");

            var builder = new DocumentBuilder(document);
            defaultParagraphStyle = builder.ParagraphFormat.Style;
            defaultFont = builder.Font;

            cellFormattingOptions = new Dictionary<string, FormattingOptions>();
            ReadCellFormattingOptions(document, searchFields);
        }

        #endregion

        #region public method

        /// <summary>
        /// Applies cell, then paragraph, then font settings. Each part falls back to its own reset
        /// when the key is not cached.
        /// </summary>
        public void SetBuilderFromTemplate(DocumentBuilder builder, string templateKey)
        {
            Contract.Requires<ArgumentNullException>(builder != null, "builder is null.");
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(templateKey), "templateKey is null or empty.");

            SetCellFormatFromTemplate(builder.CellFormat, templateKey);
            SetParagraphFormatFromTemplate(builder.ParagraphFormat, templateKey);
            SetFontFormatFromTemplate(builder.Font, templateKey);
        }

        #endregion

        #region private method

        /// <summary>
        /// Fallback for unknown keys: clears shading and borders, sets padding 5 on every side,
        /// aligns to the top and sets width 50.
        /// </summary>
        private static void ResetCellFormat(CellFormat cellFormat)
        {
            cellFormat.Shading.ClearFormatting();
            cellFormat.LeftPadding = 5;
            cellFormat.TopPadding = 5;
            cellFormat.RightPadding = 5;
            cellFormat.BottomPadding = 5;
            cellFormat.VerticalAlignment = CellVerticalAlignment.Top;
            cellFormat.Width = 50;
            cellFormat.Borders.ClearFormatting();
        }

        private void ReadCellFormattingOptions(Document document, string[] searchFields)
        {
            // Creates a cache of cell text format features marked up with merge fields.

            // Editing of the document during an enumeration of the StartFields property
            // won't reflect any changes in the document until you call Range.UpdateFields().
            NodeCollection fieldChars = document.GetChildNodes(NodeType.FieldStart, true);

            foreach (FieldStart field in fieldChars)
            {
                // Only merge fields followed by a sibling node are examined.
                if (field.FieldType == FieldType.FieldMergeField && field.NextSibling != null)
                {
                    string fieldStartCode = null;

                    // get the field start code
                    Node next = field.NextSibling;
                    // The field code is built by joining consecutive Run siblings and stops at the
                    // first node that is not a run.
                    while (next != null && next.NodeType == NodeType.Run)
                    {
                        Run run = next as Run;
                        fieldStartCode += run.Text;
                        next = run.NextSibling;
                    }

                    if (!String.IsNullOrEmpty(fieldStartCode))
                    {
                        // Split() with no arguments splits on whitespace, and the fourth token is
                        // the template name. For example, " MERGEFIELD Name Key" gives "",
                        // "MERGEFIELD", "Name", "Key", so the key is "Key". Doubled spaces add
                        // empty tokens, which the empty check below rejects.
                        string[] fieldAdvanceData = fieldStartCode.Split();
                        if (fieldAdvanceData.Length > 3)
                        {
                            string templateName = fieldAdvanceData[3];
                            if (!String.IsNullOrEmpty(templateName) && searchFields.Contains(templateName))
                            {
                                var paragraph = field.GetAncestor(NodeType.Paragraph) as Paragraph;
                                var cell = field.GetAncestor(NodeType.Cell) as Cell;
                                var row = field.GetAncestor(NodeType.Table) as Table;

                                // Fields that are not inside both a table and a cell are ignored.
                                if (cell != null && row != null)
                                {
                                    // If two cells in the template use the same template name,
                                    // the later cell's formatting is kept.
                                    this.cellFormattingOptions[templateName] = new FormattingOptions(cell.CellFormat, field.Font, paragraph.ParagraphFormat);
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Only name and size are restored; other font attributes keep their current values.
        /// </summary>
        private void ResetFontFormat(Font fontFormat)
        {
            fontFormat.Name = defaultFont.Name;
            fontFormat.Size = defaultFont.Size;
        }

        private void ResetParagraphFormat(ParagraphFormat paragraphFormat)
        {
            paragraphFormat.Style = defaultParagraphStyle;
        }

        /// <summary>
        /// When the key is cached, this copies shading colors, padding, orientation, vertical
        /// alignment, width and borders. Otherwise it applies the fixed reset.
        /// </summary>
        private void SetCellFormatFromTemplate(CellFormat cellFormat, string templateKey)
        {
            if (this.cellFormattingOptions.ContainsKey(templateKey))
            {
                var options = this.cellFormattingOptions[templateKey].CellFormat;

                cellFormat.Shading.BackgroundPatternColor = options.Shading.BackgroundPatternColor;
                cellFormat.Shading.ForegroundPatternColor = options.Shading.ForegroundPatternColor;
                cellFormat.LeftPadding = options.LeftPadding;
                cellFormat.TopPadding = options.TopPadding;
                cellFormat.RightPadding = options.RightPadding;
                cellFormat.BottomPadding = options.BottomPadding;
                cellFormat.Orientation = options.Orientation;
                cellFormat.VerticalAlignment = options.VerticalAlignment;
                cellFormat.Width = options.Width;

                // Border settings are set for the whole border set first, then each side is
                // overwritten from the matching template side, so per-side values win.
                cellFormat.Borders.Color = options.Borders.Color;
                cellFormat.Borders.DistanceFromText = options.Borders.DistanceFromText;
                cellFormat.Borders.LineStyle = options.Borders.LineStyle;
                cellFormat.Borders.LineWidth = options.Borders.LineWidth;
                cellFormat.Borders.Shadow = options.Borders.Shadow;
                cellFormat.Borders.Bottom.Color = options.Borders.Bottom.Color;
                cellFormat.Borders.Bottom.DistanceFromText = options.Borders.Bottom.DistanceFromText;
                cellFormat.Borders.Bottom.LineStyle = options.Borders.Bottom.LineStyle;
                cellFormat.Borders.Bottom.LineWidth = options.Borders.Bottom.LineWidth;
                cellFormat.Borders.Bottom.Shadow = options.Borders.Bottom.Shadow;
                cellFormat.Borders.Left.Color = options.Borders.Left.Color;
                cellFormat.Borders.Left.DistanceFromText = options.Borders.Left.DistanceFromText;
                cellFormat.Borders.Left.LineStyle = options.Borders.Left.LineStyle;
                cellFormat.Borders.Left.LineWidth = options.Borders.Left.LineWidth;
                cellFormat.Borders.Left.Shadow = options.Borders.Left.Shadow;
                cellFormat.Borders.Right.Color = options.Borders.Right.Color;
                cellFormat.Borders.Right.DistanceFromText = options.Borders.Right.DistanceFromText;
                cellFormat.Borders.Right.LineStyle = options.Borders.Right.LineStyle;
                cellFormat.Borders.Right.LineWidth = options.Borders.Right.LineWidth;
                cellFormat.Borders.Right.Shadow = options.Borders.Right.Shadow;
                cellFormat.Borders.Top.Color = options.Borders.Top.Color;
                cellFormat.Borders.Top.DistanceFromText = options.Borders.Top.DistanceFromText;
                cellFormat.Borders.Top.LineStyle = options.Borders.Top.LineStyle;
                cellFormat.Borders.Top.LineWidth = options.Borders.Top.LineWidth;
                cellFormat.Borders.Top.Shadow = options.Borders.Top.Shadow;
            }
            else
            {
                ResetCellFormat(cellFormat);
            }
        }

        /// <summary>
        /// Only name and size are taken from the template field's font.
        /// </summary>
        private void SetFontFormatFromTemplate(Font font, string templateKey)
        {
            if (this.cellFormattingOptions.ContainsKey(templateKey))
            {
                font.Name = this.cellFormattingOptions[templateKey].Font.Name;
                font.Size = this.cellFormattingOptions[templateKey].Font.Size;

            }
            else
            {
                this.ResetFontFormat(font);
            }
        }

        /// <summary>
        /// Only the paragraph style is copied; direct paragraph formatting in the template is not
        /// applied.
        /// </summary>
        private void SetParagraphFormatFromTemplate(ParagraphFormat paragraphFormat, string templateKey)
        {
            if (this.cellFormattingOptions.ContainsKey(templateKey))
            {
                paragraphFormat.Style = this.cellFormattingOptions[templateKey].ParagraphFormat.Style;

            }
            else
            {
                this.ResetParagraphFormat(paragraphFormat);
            }
        }

        #endregion
    }
}
