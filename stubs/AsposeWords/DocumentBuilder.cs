// Stand-in for the Aspose.Words document engine's DocumentBuilder: a cursor in the node tree that
// writes text, fields, hyperlinks, pictures and tables at its position.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    /// <summary>
    /// The cursor stands in a paragraph before a node (or at its end). Font, CellFormat and
    /// RowFormat belong to the builder: text takes the font when written, a cell takes the cell
    /// format when the next cell or the row's end closes it, and a row takes the row format at its
    /// end. ParagraphFormat and ListFormat are those of the cursor's paragraph.
    /// </summary>
    public class DocumentBuilder
    {
        private readonly Stack<TableState> tables = new Stack<TableState>();
        private Paragraph paragraph;
        private Node nextNode;

        /// <summary>
        /// A builder whose cursor is at the start of the document's first paragraph.
        /// </summary>
        public DocumentBuilder(Document document)
        {
            Document = document;
            Font = new Font();
            CellFormat = new CellFormat();
            RowFormat = new RowFormat();
            paragraph = (Paragraph)document.GetChild(NodeType.Paragraph, 0, true);
            if (paragraph == null)
            {
                paragraph = new Paragraph(document);
                Section section = document.Sections.Count == 0 ? null : (Section)document.Sections[0];
                if (section == null)
                {
                    section = (Section)document.AppendChild(new Section(document));
                }

                if (section.Body == null)
                {
                    section.AppendChild(new Body(document));
                }

                section.Body.AppendChild(paragraph);
            }

            nextNode = paragraph.FirstChild;
        }

        public Document Document { get; private set; }

        public Font Font { get; private set; }

        public bool Bold
        {
            get { return Font.Bold; }
            set { Font.Bold = value; }
        }

        public CellFormat CellFormat { get; private set; }

        public RowFormat RowFormat { get; private set; }

        public ParagraphFormat ParagraphFormat
        {
            get { return paragraph.ParagraphFormat; }
        }

        public ListFormat ListFormat
        {
            get { return paragraph.ListFormat; }
        }

        public PageSetup PageSetup
        {
            get
            {
                var section = (Section)(paragraph.GetAncestor(NodeType.Section) ?? Document.Sections[0]);
                return section.PageSetup;
            }
        }

        public Paragraph CurrentParagraph
        {
            get { return paragraph; }
        }

        /// <summary>
        /// Moves the cursor to where the first merge field of the name (case ignored, "Image:" prefix
        /// ignored) stands, and removes the field. False when there is no such field.
        /// </summary>
        public bool MoveToMergeField(string fieldName)
        {
            FieldStart fieldStart = Document.GetChildNodes(NodeType.FieldStart, true).ToArray().Cast<FieldStart>()
                .FirstOrDefault(start => FieldCode.HasName(FieldCode.GetMergeFieldName(start), fieldName));
            if (fieldStart == null || !(fieldStart.ParentNode is Paragraph))
            {
                return false;
            }

            paragraph = (Paragraph)fieldStart.ParentNode;
            nextNode = FieldCode.Remove(fieldStart);
            return true;
        }

        /// <summary>
        /// Writes text in the builder's font. A line feed or carriage return starts a new paragraph.
        /// </summary>
        public void Write(string text)
        {
            string[] lines = (text ?? String.Empty).Replace("\r\n", "\n").Split('\r', '\n');
            for (int index = 0; index < lines.Length; index++)
            {
                if (index > 0)
                {
                    InsertParagraph();
                }

                if (lines[index].Length > 0)
                {
                    var run = new Run(Document, lines[index]);
                    run.Font.CopyFrom(Font);
                    paragraph.InsertBefore(run, nextNode);
                }
            }
        }

        public void Writeln(string text)
        {
            Write(text);
            InsertParagraph();
        }

        public void Writeln()
        {
            InsertParagraph();
        }

        public void InsertBreak(BreakType breakType)
        {
            Write(ControlChar.LineBreak);
        }

        /// <summary>
        /// Inserts a field with the given code, e.g. "MERGEFIELD Name \* MERGEFORMAT"; a merge field
        /// shows «Name» until it is merged.
        /// </summary>
        public void InsertField(string fieldCode)
        {
            string name = FieldCode.GetMergeFieldName(fieldCode);
            string result = name == null ? String.Empty : "\u00ab" + name + "\u00bb";
            FieldCode.Insert(paragraph, nextNode, fieldCode, result, Font);
        }

        /// <summary>
        /// Inserts a hyperlink showing the text and leading to the address (or to the bookmark).
        /// </summary>
        public void InsertHyperlink(string displayText, string urlOrBookmark, bool isBookmark)
        {
            string code = String.Format(isBookmark ? "HYPERLINK \\l \"{0}\"" : "HYPERLINK \"{0}\"", urlOrBookmark);
            FieldCode.Insert(paragraph, nextNode, code, displayText, Font);
        }

        /// <summary>
        /// Inserts the picture inline at the cursor in the given size (points).
        /// </summary>
        public Shape InsertImage(Image image, double width, double height)
        {
            var shape = new Shape(Document, ShapeType.Image) { Width = width, Height = height };
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                shape.ImageData = stream.ToArray();
            }

            paragraph.InsertBefore(shape, nextNode);
            return shape;
        }

        /// <summary>
        /// Starts a table before the cursor's paragraph (splitting it when text stands before the
        /// cursor); EndTable returns the cursor to that paragraph.
        /// </summary>
        public Table StartTable()
        {
            if (nextNode != paragraph.FirstChild)
            {
                InsertParagraph();
            }

            var table = new Table(Document);
            paragraph.ParentNode.InsertBefore(table, paragraph);
            tables.Push(new TableState { Table = table, ParagraphAfter = paragraph });
            return table;
        }

        /// <summary>
        /// Closes the open cell and opens a new one (and a new row when none is open), with the
        /// cursor in its paragraph.
        /// </summary>
        public Cell InsertCell()
        {
            if (tables.Count == 0)
            {
                StartTable();
            }

            TableState state = tables.Peek();
            if (state.Row == null)
            {
                state.Row = (Row)state.Table.AppendChild(new Row(Document));
            }
            else
            {
                CloseCell(state);
            }

            state.Cell = (Cell)state.Row.AppendChild(new Cell(Document));
            var cellParagraph = new Paragraph(Document);
            cellParagraph.ParagraphFormat.CopyFrom(paragraph.ParagraphFormat);
            state.Cell.AppendChild(cellParagraph);
            paragraph = cellParagraph;
            nextNode = null;
            return state.Cell;
        }

        public Row EndRow()
        {
            TableState state = tables.Peek();
            Row row = state.Row;
            CloseCell(state);
            row.RowFormat.CopyFrom(RowFormat);
            state.Row = null;
            return row;
        }

        public Table EndTable()
        {
            if (tables.Peek().Row != null)
            {
                EndRow();
            }

            TableState state = tables.Pop();
            paragraph = state.ParagraphAfter;
            nextNode = paragraph.FirstChild;
            return state.Table;
        }

        private void CloseCell(TableState state)
        {
            if (state.Cell != null)
            {
                state.Cell.CellFormat.CopyFrom(CellFormat);
                state.Cell = null;
            }
        }

        /// <summary>
        /// Splits the paragraph at the cursor: what follows the cursor moves to a new paragraph of
        /// the same format, and the cursor to its start.
        /// </summary>
        private void InsertParagraph()
        {
            var newParagraph = new Paragraph(Document) { Properties = paragraph.Properties };
            newParagraph.ParagraphFormat.CopyFrom(paragraph.ParagraphFormat);
            newParagraph.ListFormat.CopyFrom(paragraph.ListFormat);
            paragraph.ParentNode.InsertAfter(newParagraph, paragraph);
            while (nextNode != null)
            {
                Node node = nextNode;
                nextNode = node.NextSibling;
                newParagraph.AppendChild(node);
            }

            paragraph = newParagraph;
            nextNode = paragraph.FirstChild;
        }

        private class TableState
        {
            public Table Table { get; set; }

            public Paragraph ParagraphAfter { get; set; }

            public Row Row { get; set; }

            public Cell Cell { get; set; }
        }
    }
}
