// Part of the stand-in for the Aspose.Words document engine: writes the node tree as a Word
// document in Office Open XML form through DocumentFormat.OpenXml, with the template's styles,
// list definitions and section properties (headers and footers are not carried over).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Tables;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

using Ap = DocumentFormat.OpenXml.ExtendedProperties;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    internal class DocxWriter
    {
        private const string PictureXml =
            "<w:drawing xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\">"
            + "<wp:inline distT=\"0\" distB=\"0\" distL=\"0\" distR=\"0\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\">"
            + "<wp:extent cx=\"{0}\" cy=\"{1}\"/><wp:docPr id=\"{2}\" name=\"Picture {2}\"/>"
            + "<a:graphic xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\">"
            + "<a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\">"
            + "<pic:pic xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\">"
            + "<pic:nvPicPr><pic:cNvPr id=\"{2}\" name=\"Picture {2}\"/><pic:cNvPicPr/></pic:nvPicPr>"
            + "<pic:blipFill><a:blip r:embed=\"{3}\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"/>"
            + "<a:stretch><a:fillRect/></a:stretch></pic:blipFill>"
            + "<pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"{0}\" cy=\"{1}\"/></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></pic:spPr>"
            + "</pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing>";

        private const double EmusPerPoint = 12700;

        private readonly MainDocumentPart main;
        private int pictureCount;

        private DocxWriter(MainDocumentPart main)
        {
            this.main = main;
        }

        public static void Write(Document document, string fileName)
        {
            using (WordprocessingDocument package = WordprocessingDocument.Create(fileName, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = package.AddMainDocumentPart();
                if (document.StylesXml != null)
                {
                    // When the document has no template styles, no styles part is written at all,
                    // whereas Aspose.Words always saves a style sheet with the document.
                    main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles(document.StylesXml);
                }

                if (document.NumberingXml != null)
                {
                    main.AddNewPart<NumberingDefinitionsPart>().Numbering = new W.Numbering(document.NumberingXml);
                }

                main.Document = new W.Document(new DocxWriter(main).WriteBody(document));
                WriteProperties(package, document.BuiltInDocumentProperties);
            }
        }

        /// <summary>
        /// Only the title, subject, author, keywords, application name and company are saved here,
        /// whereas Aspose.Words also saves the other built-in properties and the custom document
        /// properties.
        /// </summary>
        private static void WriteProperties(WordprocessingDocument package, Properties.BuiltInDocumentProperties properties)
        {
            package.PackageProperties.Title = properties.Title;
            package.PackageProperties.Subject = properties.Subject;
            package.PackageProperties.Creator = properties.Author;
            package.PackageProperties.Keywords = properties.Keywords;
            package.AddExtendedFilePropertiesPart().Properties =
                new Ap.Properties(new Ap.Application(properties.NameOfApplication ?? String.Empty), new Ap.Company(properties.Company ?? String.Empty));
        }

        private static string Twips(double points)
        {
            return ((int)Math.Round(points * 20)).ToString(CultureInfo.InvariantCulture);
        }

        private static string FormatColor(Color color)
        {
            return color.IsEmpty ? "auto" : String.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        private static W.SectionProperties WriteSectionProperties(Section section)
        {
            if (section.Properties == null)
            {
                PageSetup pageSetup = section.PageSetup;
                // Without template section properties, the top and bottom margins are fixed at
                // 1440 twips (72 points) and the header and footer distances at 720 twips (36
                // points), whatever the page setup holds; Aspose.Words saves the page setup's own
                // margins and distances. The width and height do come from the page setup, as
                // points times 20, so 612 points become 12240 twips.
                return new W.SectionProperties(
                    new W.PageSize { Width = (uint)Math.Round(pageSetup.PageWidth * 20), Height = (uint)Math.Round(pageSetup.PageHeight * 20) },
                    new W.PageMargin
                        {
                            Top = 1440,
                            Bottom = 1440,
                            Left = (uint)Math.Round(pageSetup.LeftMargin * 20),
                            Right = (uint)Math.Round(pageSetup.RightMargin * 20),
                            Header = 720,
                            Footer = 720,
                            Gutter = 0
                        });
            }

            var properties = (W.SectionProperties)section.Properties.CloneNode(true);
            properties.RemoveAllChildren<W.HeaderReference>();
            properties.RemoveAllChildren<W.FooterReference>();
            return properties;
        }

        private static W.RunProperties WriteRunProperties(Inline inline)
        {
            var properties = inline.Properties == null ? new W.RunProperties() : (W.RunProperties)inline.Properties.CloneNode(true);
            Font font = inline.Font;
            properties.Bold = font.Bold ? new W.Bold() : null;
            properties.Italic = font.Italic ? new W.Italic() : null;
            properties.Underline = font.Underline == Underline.Single ? properties.Underline ?? new W.Underline { Val = W.UnderlineValues.Single } : null;
            if (!font.Color.IsEmpty)
            {
                properties.Color = new W.Color { Val = FormatColor(font.Color) };
            }

            if (font.Size > 0)
            {
                properties.FontSize = new W.FontSize { Val = ((int)Math.Round(font.Size * 2)).ToString(CultureInfo.InvariantCulture) };
            }

            if (!String.IsNullOrEmpty(font.Name))
            {
                properties.RunFonts = new W.RunFonts { Ascii = font.Name, HighAnsi = font.Name, ComplexScript = font.Name };
            }

            return properties.HasChildren ? properties : null;
        }

        /// <summary>
        /// Text with tabs, line breaks ("\v" or a new line) and page breaks ("\f").
        /// </summary>
        private static void AppendText(W.Run run, string text)
        {
            var plain = new StringBuilder();
            foreach (char character in (text ?? String.Empty).Replace("\r\n", "\n"))
            {
                OpenXmlElement special = null;
                if (character == '\t')
                {
                    special = new W.TabChar();
                }
                else if (character == '\v' || character == '\n' || character == '\r')
                {
                    special = new W.Break();
                }
                else if (character == '\f')
                {
                    special = new W.Break { Type = W.BreakValues.Page };
                }
                else
                {
                    plain.Append(character);
                    continue;
                }

                AppendPlainText(run, plain);
                run.Append(special);
            }

            AppendPlainText(run, plain);
        }

        private static void AppendPlainText(W.Run run, StringBuilder plain)
        {
            if (plain.Length > 0)
            {
                run.Append(new W.Text(plain.ToString()) { Space = SpaceProcessingModeValues.Preserve });
                plain.Clear();
            }
        }

        private static T WriteBorder<T>(Border border)
            where T : W.BorderType, new()
        {
            if (border.LineStyle == LineStyle.None)
            {
                return border.IsCleared ? new T { Val = W.BorderValues.Nil } : null;
            }

            var values = new Dictionary<LineStyle, W.BorderValues>
                             {
                                 { LineStyle.Single, W.BorderValues.Single },
                                 { LineStyle.Thick, W.BorderValues.Thick },
                                 { LineStyle.Double, W.BorderValues.Double },
                                 { LineStyle.Dot, W.BorderValues.Dotted },
                                 { LineStyle.DashSmallGap, W.BorderValues.DashSmallGap }
                             };
            return new T
                       {
                           Val = values[border.LineStyle],
                           Size = (uint)Math.Max(2, Math.Round(border.LineWidth * 8)),
                           Space = (uint)Math.Round(border.DistanceFromText),
                           Color = FormatColor(border.Color),
                           Shadow = border.Shadow ? true : (OnOffValue)null
                       };
        }

        private static W.TableCellBorders WriteCellBorders(BorderCollection borders)
        {
            var element = new W.TableCellBorders(
                new OpenXmlElement[]
                    {
                        WriteBorder<W.TopBorder>(borders.Top),
                        WriteBorder<W.LeftBorder>(borders.Left),
                        WriteBorder<W.BottomBorder>(borders.Bottom),
                        WriteBorder<W.RightBorder>(borders.Right)
                    }.Where(border => border != null));
            return element.HasChildren ? element : null;
        }

        private W.Body WriteBody(Document document)
        {
            var body = new W.Body();
            Section[] sections = document.Sections.ToArray().Cast<Section>().ToArray();
            for (int index = 0; index < sections.Length; index++)
            {
                List<OpenXmlElement> blocks = sections[index].Body == null ? new List<OpenXmlElement>() : WriteBlocks(sections[index].Body);
                var lastParagraph = blocks.LastOrDefault() as W.Paragraph;
                if (lastParagraph == null)
                {
                    lastParagraph = new W.Paragraph();
                    blocks.Add(lastParagraph);
                }

                W.SectionProperties sectionProperties = WriteSectionProperties(sections[index]);
                body.Append(blocks);
                if (index < sections.Length - 1)
                {
                    if (lastParagraph.ParagraphProperties == null)
                    {
                        lastParagraph.ParagraphProperties = new W.ParagraphProperties();
                    }

                    lastParagraph.ParagraphProperties.SectionProperties = sectionProperties;
                }
                else
                {
                    body.Append(sectionProperties);
                }
            }

            return body;
        }

        private List<OpenXmlElement> WriteBlocks(CompositeNode container)
        {
            var blocks = new List<OpenXmlElement>();
            // Only paragraphs and tables are written and any other block-level child is skipped,
            // whereas Aspose.Words also saves other block-level nodes, such as structured document
            // tags.
            foreach (Node node in container.ChildNodes)
            {
                if (node is Paragraph)
                {
                    blocks.Add(WriteParagraph((Paragraph)node));
                }
                else if (node is Table)
                {
                    blocks.Add(WriteTable((Table)node));
                }
            }

            return blocks;
        }

        private W.Paragraph WriteParagraph(Paragraph paragraph)
        {
            var element = new W.Paragraph();
            var properties = paragraph.Properties == null ? new W.ParagraphProperties() : (W.ParagraphProperties)paragraph.Properties.CloneNode(true);
            Style style = paragraph.ParagraphFormat.Style;
            properties.ParagraphStyleId = style == null ? null : new W.ParagraphStyleId { Val = style.StyleId };
            if (!paragraph.IsListItem)
            {
                properties.NumberingProperties = null;
            }
            else if (properties.NumberingProperties != null)
            {
                properties.NumberingProperties.NumberingLevelReference = new W.NumberingLevelReference { Val = paragraph.ListFormat.ListLevelNumber };
            }

            if (properties.HasChildren)
            {
                element.Append(properties);
            }

            foreach (KeyValuePair<Node, bool> node in FieldCode.MarkFieldCodes(paragraph))
            {
                var run = new W.Run();
                var inline = node.Key as Inline;
                if (inline != null && WriteRunProperties(inline) != null)
                {
                    run.Append(WriteRunProperties(inline));
                }

                switch (node.Key.NodeType)
                {
                    case NodeType.FieldStart:
                        run.Append(new W.FieldChar { FieldCharType = W.FieldCharValues.Begin });
                        break;
                    case NodeType.FieldSeparator:
                        run.Append(new W.FieldChar { FieldCharType = W.FieldCharValues.Separate });
                        break;
                    case NodeType.FieldEnd:
                        run.Append(new W.FieldChar { FieldCharType = W.FieldCharValues.End });
                        break;
                    case NodeType.Run:
                        if (node.Value)
                        {
                            run.Append(new W.FieldCode(((Run)node.Key).Text) { Space = SpaceProcessingModeValues.Preserve });
                        }
                        else
                        {
                            AppendText(run, ((Run)node.Key).Text);
                        }

                        break;
                    case NodeType.Shape:
                        var shape = (Shape)node.Key;
                        if (shape.ImageData == null)
                        {
                            // A shape without picture data is left out entirely, with no run,
                            // whereas Aspose.Words saves text box shapes together with their
                            // content.
                            continue;
                        }

                        run.Append(WritePicture(shape));
                        break;
                }

                element.Append(run);
            }

            return element;
        }

        private W.Drawing WritePicture(Shape shape)
        {
            // Every picture is stored as a PNG part and placed inline, whereas Aspose.Words keeps
            // an image's own format and can also save floating shapes.
            ImagePart part = main.AddImagePart(ImagePartType.Png);
            using (var stream = new MemoryStream(shape.ImageData))
            {
                part.FeedData(stream);
            }

            pictureCount++;
            return new W.Drawing(
                String.Format(
                    PictureXml,
                    (long)(shape.Width * EmusPerPoint),
                    (long)(shape.Height * EmusPerPoint),
                    pictureCount,
                    main.GetIdOfPart(part)));
        }

        /// <summary>
        /// A table of the template keeps its properties and grid. A built table fits its content,
        /// with its first row's borders as grid lines and a grid column for each cell of its
        /// widest row.
        /// </summary>
        private W.Table WriteTable(Table table)
        {
            var element = new W.Table();
            Row[] rows = table.ChildNodes.ToArray().OfType<Row>().ToArray();
            if (table.Properties != null)
            {
                element.Append(table.Properties.CloneNode(true));
            }
            else
            {
                var properties = new W.TableProperties(new W.TableWidth { Width = "0", Type = W.TableWidthUnitValues.Auto });
                Border line = rows.Length == 0 ? null : rows[0].RowFormat.Borders.Top;
                if (line != null && line.LineStyle != LineStyle.None)
                {
                    properties.TableBorders = new W.TableBorders(
                        WriteBorder<W.TopBorder>(line),
                        WriteBorder<W.LeftBorder>(line),
                        WriteBorder<W.BottomBorder>(line),
                        WriteBorder<W.RightBorder>(line),
                        WriteBorder<W.InsideHorizontalBorder>(line),
                        WriteBorder<W.InsideVerticalBorder>(line));
                }

                element.Append(properties);
            }

            if (table.Grid != null)
            {
                element.Append(table.Grid.CloneNode(true));
            }
            else
            {
                Cell[] widestRow = rows.Select(row => row.ChildNodes.ToArray().OfType<Cell>().ToArray()).OrderByDescending(cells => cells.Length).FirstOrDefault() ?? new Cell[0];
                element.Append(new W.TableGrid(widestRow.Select(cell => new W.GridColumn { Width = Twips(cell.CellFormat.Width) })));
            }

            foreach (Row row in rows)
            {
                element.Append(WriteRow(row));
            }

            return element;
        }

        private W.TableRow WriteRow(Row row)
        {
            var element = new W.TableRow();
            var properties = row.Properties == null ? new W.TableRowProperties() : (W.TableRowProperties)row.Properties.CloneNode(true);
            properties.RemoveAllChildren<W.CantSplit>();
            properties.RemoveAllChildren<W.TableRowHeight>();
            properties.RemoveAllChildren<W.TableHeader>();
            RowFormat format = row.RowFormat;
            if (!format.AllowBreakAcrossPages)
            {
                properties.Append(new W.CantSplit());
            }

            if (format.Height > 0 && format.HeightRule != HeightRule.Auto)
            {
                properties.Append(
                    new W.TableRowHeight
                        {
                            Val = (uint)Math.Round(format.Height * 20),
                            HeightType = format.HeightRule == HeightRule.Exactly ? W.HeightRuleValues.Exact : W.HeightRuleValues.AtLeast
                        });
            }

            if (format.HeadingFormat)
            {
                properties.Append(new W.TableHeader());
            }

            if (properties.HasChildren)
            {
                element.Append(properties);
            }

            // A cell merged with the previous one widens that cell by a grid column.
            W.TableCell previous = null;
            double previousWidth = 0;
            foreach (Cell cell in row.ChildNodes)
            {
                if (previous != null && cell.CellFormat.HorizontalMerge == CellMerge.Previous)
                {
                    previousWidth += cell.CellFormat.Width;
                    W.TableCellProperties merged = previous.TableCellProperties;
                    merged.GridSpan = new W.GridSpan { Val = (merged.GridSpan == null ? 1 : merged.GridSpan.Val.Value) + 1 };
                    merged.TableCellWidth.Width = Twips(previousWidth);
                    continue;
                }

                previous = (W.TableCell)element.AppendChild(WriteCell(cell));
                previousWidth = cell.CellFormat.Width;
            }

            return element;
        }

        private W.TableCell WriteCell(Cell cell)
        {
            var properties = cell.Properties == null ? new W.TableCellProperties() : (W.TableCellProperties)cell.Properties.CloneNode(true);
            CellFormat format = cell.CellFormat;
            properties.TableCellWidth = format.Width > 0
                                            ? new W.TableCellWidth { Width = Twips(format.Width), Type = W.TableWidthUnitValues.Dxa }
                                            : new W.TableCellWidth { Width = "0", Type = W.TableWidthUnitValues.Auto };
            properties.HorizontalMerge = null;
            properties.VerticalMerge = format.VerticalMerge == CellMerge.None
                                           ? null
                                           : new W.VerticalMerge { Val = format.VerticalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue };
            properties.TableCellBorders = WriteCellBorders(format.Borders);
            properties.Shading = format.Shading.BackgroundPatternColor.IsEmpty
                                     ? null
                                     : new W.Shading
                                           {
                                               Val = W.ShadingPatternValues.Clear,
                                               Fill = FormatColor(format.Shading.BackgroundPatternColor),
                                               Color = FormatColor(format.Shading.ForegroundPatternColor)
                                           };
            properties.NoWrap = format.WrapText ? null : new W.NoWrap();
            properties.TableCellMargin = new W.TableCellMargin(
                new W.TopMargin { Width = Twips(format.TopPadding), Type = W.TableWidthUnitValues.Dxa },
                new W.LeftMargin { Width = Twips(format.LeftPadding), Type = W.TableWidthUnitValues.Dxa },
                new W.BottomMargin { Width = Twips(format.BottomPadding), Type = W.TableWidthUnitValues.Dxa },
                new W.RightMargin { Width = Twips(format.RightPadding), Type = W.TableWidthUnitValues.Dxa });
            properties.TextDirection = format.Orientation == TextOrientation.Horizontal
                                           ? null
                                           : new W.TextDirection
                                                 {
                                                     Val = format.Orientation == TextOrientation.Upward
                                                               ? W.TextDirectionValues.BottomToTopLeftToRight
                                                               : W.TextDirectionValues.TopToBottomRightToLeft
                                                 };
            properties.TableCellFitText = format.FitText ? new W.TableCellFitText() : null;
            properties.TableCellVerticalAlignment = new W.TableCellVerticalAlignment
                                                        {
                                                            Val = format.VerticalAlignment == CellVerticalAlignment.Center
                                                                      ? W.TableVerticalAlignmentValues.Center
                                                                      : format.VerticalAlignment == CellVerticalAlignment.Bottom
                                                                            ? W.TableVerticalAlignmentValues.Bottom
                                                                            : W.TableVerticalAlignmentValues.Top
                                                        };

            List<OpenXmlElement> blocks = WriteBlocks(cell);
            if (!(blocks.LastOrDefault() is W.Paragraph))
            {
                blocks.Add(new W.Paragraph());
            }

            var element = new W.TableCell(properties);
            element.Append(blocks);
            return element;
        }
    }
}
