// Part of the stand-in for the Aspose.Words document engine: reads a Word document in Office Open
// XML form into the node tree through DocumentFormat.OpenXml. Paragraphs, runs, fields (complex and
// simple), tables and sections are read; pictures, text boxes, headers and footers are not.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

using Aspose.Words.Fields;
using Aspose.Words.Tables;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// Reads a Word package, opened read-only, into the node tree: style and numbering definitions
    /// are kept as raw XML strings, package properties go to the built-in properties, and ReadBody
    /// then walks the body's children. Body elements are appended to a current section; a paragraph
    /// that carries section properties applies them and closes that section, and a trailing
    /// section-properties element applies to the section still open. Paragraphs, tables and the
    /// block-level wrappers are dispatched through ReadBlock, which table cells also call
    /// recursively. Runs become text runs plus field start, separator and end nodes, and a simple
    /// field is expanded into that same node sequence. Each paragraph's field starts get their type
    /// only after all its inlines are read. Paragraphs naming the same style id share one cached
    /// Style object. Every section left without content is given an empty paragraph.
    /// </summary>
    internal class DocxReader
    {
        private readonly Document document;
        private readonly Dictionary<string, Style> styles = new Dictionary<string, Style>();

        private DocxReader(Document document)
        {
            this.document = document;
        }

        public static void Read(Document document, string fileName)
        {
            using (WordprocessingDocument package = WordprocessingDocument.Open(fileName, false))
            {
                MainDocumentPart main = package.MainDocumentPart;
                if (main == null || main.Document == null || main.Document.Body == null)
                {
                    throw new InvalidDataException(String.Format("'{0}' holds no Word document.", fileName));
                }

                if (main.StyleDefinitionsPart != null)
                {
                    document.StylesXml = main.StyleDefinitionsPart.Styles.OuterXml;
                }

                if (main.NumberingDefinitionsPart != null)
                {
                    document.NumberingXml = main.NumberingDefinitionsPart.Numbering.OuterXml;
                }

                ReadProperties(package, document.BuiltInDocumentProperties);
                new DocxReader(document).ReadBody(main.Document.Body);
            }
        }

        internal static Color ParseColor(string value)
        {
            int rgb;
            if (value == null || !Int32.TryParse(value, System.Globalization.NumberStyles.HexNumber, null, out rgb))
            {
                return Color.Empty;
            }

            return Color.FromArgb((rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255);
        }

        private static void ReadProperties(WordprocessingDocument package, Properties.BuiltInDocumentProperties properties)
        {
            properties.Title = package.PackageProperties.Title ?? String.Empty;
            properties.Subject = package.PackageProperties.Subject ?? String.Empty;
            properties.Author = package.PackageProperties.Creator ?? String.Empty;
            properties.Keywords = package.PackageProperties.Keywords ?? String.Empty;
            var extended = package.ExtendedFilePropertiesPart == null ? null : package.ExtendedFilePropertiesPart.Properties;
            if (extended != null)
            {
                properties.Company = extended.Company == null ? String.Empty : extended.Company.Text;
                properties.NameOfApplication = extended.Application == null ? String.Empty : extended.Application.Text;
            }
        }

        private static void ReadSectionProperties(Section section, W.SectionProperties properties)
        {
            section.Properties = (W.SectionProperties)properties.CloneNode(true);
            var size = properties.GetFirstChild<W.PageSize>();
            var margin = properties.GetFirstChild<W.PageMargin>();
            if (size != null && size.Width != null)
            {
                section.PageSetup.PageWidth = size.Width.Value / 20.0;
            }

            if (size != null && size.Height != null)
            {
                section.PageSetup.PageHeight = size.Height.Value / 20.0;
            }

            if (margin != null && margin.Left != null)
            {
                section.PageSetup.LeftMargin = margin.Left.Value / 20.0;
            }

            if (margin != null && margin.Right != null)
            {
                section.PageSetup.RightMargin = margin.Right.Value / 20.0;
            }
        }

        private static double Points(string twips)
        {
            return Number(twips) / 20;
        }

        private static double Number(string text)
        {
            double value;
            return Double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static bool IsOn(W.OnOffType element)
        {
            return element != null && (element.Val == null || element.Val.Value);
        }

        private static bool IsOn(W.OnOffOnlyType element)
        {
            return element != null && (element.Val == null || element.Val.Value == W.OnOffOnlyValues.On);
        }

        /// <summary>
        /// Only the run's own properties are read, so a run whose bold, size or font comes from its
        /// style gets false, zero or null here. Aspose.Words' Font reports formatting resolved
        /// through styles.
        /// </summary>
        private static void ReadFont(W.RunProperties properties, Inline inline)
        {
            if (properties == null)
            {
                return;
            }

            inline.Properties = (W.RunProperties)properties.CloneNode(true);
            inline.Font.Bold = IsOn(properties.Bold);
            inline.Font.Italic = IsOn(properties.Italic);
            // Every underline kind other than none becomes Underline.Single here. Aspose.Words
            // keeps kinds such as double or dotted.
            inline.Font.Underline = properties.Underline != null && properties.Underline.Val != null && properties.Underline.Val.Value != W.UnderlineValues.None
                                        ? Underline.Single
                                        : Underline.None;
            inline.Font.Color = properties.Color == null ? Color.Empty : ParseColor(properties.Color.Val);
            inline.Font.Size = properties.FontSize == null ? 0 : Number(properties.FontSize.Val) / 2;
            inline.Font.Name = properties.RunFonts == null || properties.RunFonts.Ascii == null ? null : properties.RunFonts.Ascii.Value;
        }

        private static void ReadCellFormat(W.TableCellProperties properties, CellFormat format)
        {
            if (properties == null)
            {
                return;
            }

            if (properties.TableCellWidth != null && properties.TableCellWidth.Type != null && properties.TableCellWidth.Type.Value == W.TableWidthUnitValues.Dxa)
            {
                format.Width = Points(properties.TableCellWidth.Width);
            }

            W.TableCellMargin margin = properties.TableCellMargin;
            if (margin != null)
            {
                format.TopPadding = margin.TopMargin == null ? format.TopPadding : Points(margin.TopMargin.Width);
                format.BottomPadding = margin.BottomMargin == null ? format.BottomPadding : Points(margin.BottomMargin.Width);
                format.LeftPadding = margin.LeftMargin == null ? format.LeftPadding : Points(margin.LeftMargin.Width);
                format.RightPadding = margin.RightMargin == null ? format.RightPadding : Points(margin.RightMargin.Width);
            }

            if (properties.Shading != null)
            {
                format.Shading.BackgroundPatternColor = ParseColor(properties.Shading.Fill);
                format.Shading.ForegroundPatternColor = ParseColor(properties.Shading.Color);
            }

            W.TableCellBorders borders = properties.TableCellBorders;
            if (borders != null)
            {
                ReadBorder(borders.TopBorder, format.Borders.Top);
                ReadBorder((W.BorderType)borders.LeftBorder ?? borders.StartBorder, format.Borders.Left);
                ReadBorder(borders.BottomBorder, format.Borders.Bottom);
                ReadBorder((W.BorderType)borders.RightBorder ?? borders.EndBorder, format.Borders.Right);
            }

            if (properties.TableCellVerticalAlignment != null)
            {
                W.TableVerticalAlignmentValues alignment = properties.TableCellVerticalAlignment.Val;
                format.VerticalAlignment = alignment == W.TableVerticalAlignmentValues.Center
                                               ? CellVerticalAlignment.Center
                                               : alignment == W.TableVerticalAlignmentValues.Bottom ? CellVerticalAlignment.Bottom : CellVerticalAlignment.Top;
            }

            if (properties.TextDirection != null && properties.TextDirection.Val != null)
            {
                W.TextDirectionValues direction = properties.TextDirection.Val.Value;
                format.Orientation = direction == W.TextDirectionValues.BottomToTopLeftToRight
                                         ? TextOrientation.Upward
                                         : direction == W.TextDirectionValues.TopToBottomRightToLeft ? TextOrientation.Downward : TextOrientation.Horizontal;
            }

            if (properties.HorizontalMerge != null)
            {
                format.HorizontalMerge = properties.HorizontalMerge.Val != null && properties.HorizontalMerge.Val.Value == W.MergedCellValues.Restart ? CellMerge.First : CellMerge.Previous;
            }

            if (properties.VerticalMerge != null)
            {
                format.VerticalMerge = properties.VerticalMerge.Val != null && properties.VerticalMerge.Val.Value == W.MergedCellValues.Restart ? CellMerge.First : CellMerge.Previous;
            }

            format.FitText = properties.TableCellFitText != null;
            format.WrapText = properties.NoWrap == null;
        }

        private static void ReadBorder(W.BorderType element, Border border)
        {
            if (element == null || element.Val == null)
            {
                return;
            }

            switch (element.Val.Value)
            {
                case W.BorderValues.Nil:
                case W.BorderValues.None:
                    border.ClearFormatting();
                    return;
                case W.BorderValues.Thick:
                    border.LineStyle = LineStyle.Thick;
                    break;
                case W.BorderValues.Double:
                    border.LineStyle = LineStyle.Double;
                    break;
                case W.BorderValues.Dotted:
                    border.LineStyle = LineStyle.Dot;
                    break;
                case W.BorderValues.Dashed:
                case W.BorderValues.DashSmallGap:
                    border.LineStyle = LineStyle.DashSmallGap;
                    break;
                // Border kinds not listed here become LineStyle.Single. Aspose.Words maps them to
                // their own LineStyle values.
                default:
                    border.LineStyle = LineStyle.Single;
                    break;
            }

            border.LineWidth = element.Size == null ? 0.5 : element.Size.Value / 8.0;
            border.Color = ParseColor(element.Color);
            border.DistanceFromText = element.Space == null ? 0 : element.Space.Value;
            border.Shadow = element.Shadow != null && element.Shadow.Value;
        }

        private void ReadBody(W.Body body)
        {
            Section section = null;
            foreach (OpenXmlElement element in body.Elements())
            {
                var sectionProperties = element as W.SectionProperties;
                if (section == null)
                {
                    section = (Section)document.AppendChild(new Section(document));
                    section.AppendChild(new Body(document));
                }

                if (sectionProperties != null)
                {
                    ReadSectionProperties(section, sectionProperties);
                    continue;
                }

                ReadBlock(element, section.Body);
                var paragraph = element as W.Paragraph;
                if (paragraph != null && paragraph.ParagraphProperties != null && paragraph.ParagraphProperties.SectionProperties != null)
                {
                    ReadSectionProperties(section, paragraph.ParagraphProperties.SectionProperties);
                    section = null;
                }
            }

            if (document.Sections.Count == 0)
            {
                var newSection = (Section)document.AppendChild(new Section(document));
                newSection.AppendChild(new Body(document));
            }

            foreach (Section eachSection in document.Sections)
            {
                if (!eachSection.Body.HasChildNodes)
                {
                    eachSection.Body.AppendChild(new Paragraph(document));
                }
            }
        }

        private void ReadBlock(OpenXmlElement element, CompositeNode parent)
        {
            if (element is W.Paragraph)
            {
                parent.AppendChild(ReadParagraph((W.Paragraph)element));
            }
            else if (element is W.Table)
            {
                parent.AppendChild(ReadTable((W.Table)element));
            }
            else if (element is W.SdtBlock || element is W.SdtContentBlock || element is W.CustomXmlBlock)
            {
                foreach (OpenXmlElement child in element.Elements())
                {
                    ReadBlock(child, parent);
                }
            }
        }

        private Paragraph ReadParagraph(W.Paragraph element)
        {
            var paragraph = new Paragraph(document);
            if (element.ParagraphProperties != null)
            {
                var properties = (W.ParagraphProperties)element.ParagraphProperties.CloneNode(true);
                properties.SectionProperties = null;
                paragraph.Properties = properties;
                if (properties.ParagraphStyleId != null && properties.ParagraphStyleId.Val != null)
                {
                    paragraph.ParagraphFormat.Style = GetStyle(properties.ParagraphStyleId.Val.Value);
                }

                W.NumberingProperties numbering = properties.NumberingProperties;
                if (numbering != null && numbering.NumberingId != null && numbering.NumberingId.Val != null && numbering.NumberingId.Val.Value != 0)
                {
                    paragraph.ListFormat.IsListItem = true;
                    paragraph.ListFormat.ListLevelNumber = numbering.NumberingLevelReference == null ? 0 : numbering.NumberingLevelReference.Val.Value;
                }
            }

            ReadInlines(element, paragraph);
            foreach (FieldStart fieldStart in paragraph.GetChildNodes(NodeType.FieldStart, false))
            {
                fieldStart.FieldType = FieldCode.GetFieldType(FieldCode.GetCode(fieldStart));
            }

            return paragraph;
        }

        private void ReadInlines(OpenXmlElement container, Paragraph paragraph)
        {
            foreach (OpenXmlElement element in container.Elements())
            {
                if (element is W.Run)
                {
                    ReadRun((W.Run)element, paragraph);
                }
                else if (element is W.SimpleField)
                {
                    var field = (W.SimpleField)element;
                    var firstRun = field.GetFirstChild<W.Run>();
                    W.RunProperties properties = firstRun == null ? null : firstRun.RunProperties;
                    AddInline(paragraph, new FieldStart(document, FieldType.FieldNone), properties);
                    AddInline(paragraph, new Run(document, field.Instruction == null ? String.Empty : field.Instruction.Value), properties);
                    AddInline(paragraph, new FieldSeparator(document, FieldType.FieldNone), properties);
                    ReadInlines(field, paragraph);
                    AddInline(paragraph, new FieldEnd(document, FieldType.FieldNone), properties);
                }
                else if (element is W.Hyperlink || element is W.SdtRun || element is W.SdtContentRun || element is W.CustomXmlRun
                         || element is W.InsertedRun)
                {
                    ReadInlines(element, paragraph);
                }
            }
        }

        private void ReadRun(W.Run element, Paragraph paragraph)
        {
            var text = new StringBuilder();
            foreach (OpenXmlElement child in element.Elements())
            {
                if (child is W.Text)
                {
                    text.Append(child.InnerText);
                }
                else if (child is W.TabChar)
                {
                    text.Append('\t');
                }
                else if (child is W.Break)
                {
                    var breakElement = (W.Break)child;
                    bool isPageBreak = breakElement.Type != null && breakElement.Type.Value == W.BreakValues.Page;
                    text.Append(isPageBreak ? ControlChar.PageBreak : ControlChar.LineBreak);
                }
                else if (child is W.CarriageReturn)
                {
                    text.Append(ControlChar.LineBreak);
                }
                else if (child is W.FieldChar || child is W.FieldCode)
                {
                    FlushText(text, paragraph, element.RunProperties);
                    AddInline(paragraph, ReadFieldNode(child), element.RunProperties);
                }
            }

            FlushText(text, paragraph, element.RunProperties);
        }

        private Inline ReadFieldNode(OpenXmlElement element)
        {
            var fieldChar = element as W.FieldChar;
            if (fieldChar == null)
            {
                return new Run(document, element.InnerText);
            }

            W.FieldCharValues type = fieldChar.FieldCharType.Value;
            if (type == W.FieldCharValues.Begin)
            {
                return new FieldStart(document, FieldType.FieldNone);
            }

            return type == W.FieldCharValues.Separate ? (Inline)new FieldSeparator(document, FieldType.FieldNone) : new FieldEnd(document, FieldType.FieldNone);
        }

        private void FlushText(StringBuilder text, Paragraph paragraph, W.RunProperties properties)
        {
            if (text.Length > 0)
            {
                AddInline(paragraph, new Run(document, text.ToString()), properties);
                text.Clear();
            }
        }

        private void AddInline(Paragraph paragraph, Inline inline, W.RunProperties properties)
        {
            ReadFont(properties, inline);
            paragraph.AppendChild(inline);
        }

        private Table ReadTable(W.Table element)
        {
            var table = new Table(document);
            var properties = element.GetFirstChild<W.TableProperties>();
            var grid = element.GetFirstChild<W.TableGrid>();
            table.Properties = properties == null ? null : (W.TableProperties)properties.CloneNode(true);
            table.Grid = grid == null ? null : (W.TableGrid)grid.CloneNode(true);
            foreach (W.TableRow rowElement in element.Elements<W.TableRow>())
            {
                var row = (Row)table.AppendChild(new Row(document));
                if (rowElement.TableRowProperties != null)
                {
                    row.Properties = (W.TableRowProperties)rowElement.TableRowProperties.CloneNode(true);
                    var height = row.Properties.GetFirstChild<W.TableRowHeight>();
                    if (height != null && height.Val != null)
                    {
                        row.RowFormat.Height = height.Val.Value / 20.0;
                        bool isExact = height.HeightType != null && height.HeightType.Value == W.HeightRuleValues.Exact;
                        row.RowFormat.HeightRule = isExact ? HeightRule.Exactly : HeightRule.AtLeast;
                    }

                    row.RowFormat.HeadingFormat = IsOn(row.Properties.GetFirstChild<W.TableHeader>());
                    row.RowFormat.AllowBreakAcrossPages = !IsOn(row.Properties.GetFirstChild<W.CantSplit>());
                }

                foreach (W.TableCell cellElement in rowElement.Elements<W.TableCell>())
                {
                    var cell = (Cell)row.AppendChild(new Cell(document));
                    if (cellElement.TableCellProperties != null)
                    {
                        cell.Properties = (W.TableCellProperties)cellElement.TableCellProperties.CloneNode(true);
                        ReadCellFormat(cellElement.TableCellProperties, cell.CellFormat);
                    }

                    foreach (OpenXmlElement child in cellElement.Elements())
                    {
                        ReadBlock(child, cell);
                    }
                }
            }

            return table;
        }

        private Style GetStyle(string styleId)
        {
            Style style;
            if (!styles.TryGetValue(styleId, out style))
            {
                style = new Style(styleId);
                styles.Add(styleId, style);
            }

            return style;
        }
    }
}
