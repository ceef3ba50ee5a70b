// Stand-in for the Aspose.Words document engine's paragraphs and text: Paragraph, ParagraphFormat,
// Style, ListFormat, Inline, Run, Font and Underline.
using System.Drawing;

using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public enum Underline
    {
        None,
        Single
    }

    public class Paragraph : CompositeNode
    {
        public Paragraph(Document document)
            : base(document)
        {
            ParagraphFormat = new ParagraphFormat();
            ListFormat = new ListFormat();
        }

        public override NodeType NodeType
        {
            get { return NodeType.Paragraph; }
        }

        public ParagraphFormat ParagraphFormat { get; private set; }

        public bool IsInCell
        {
            get { return ParentNode is Tables.Cell; }
        }

        public bool IsEndOfCell
        {
            get { return IsInCell && NextSibling == null; }
        }

        public bool IsListItem
        {
            get { return ListFormat.IsListItem; }
        }

        internal ListFormat ListFormat { get; private set; }

        /// <summary>The template's paragraph properties (alignment, spacing, numbering).</summary>
        internal W.ParagraphProperties Properties { get; set; }
    }

    public class ParagraphFormat
    {
        internal ParagraphFormat()
        {
        }

        /// <summary>The paragraph style; null leaves the document's default paragraph style.</summary>
        public Style Style { get; set; }

        internal void CopyFrom(ParagraphFormat source)
        {
            Style = source.Style;
        }
    }

    /// <summary>
    /// A style of the template, known by its style id.
    /// </summary>
    public class Style
    {
        internal Style(string styleId)
        {
            StyleId = styleId;
        }

        internal string StyleId { get; private set; }
    }

    /// <summary>
    /// The list numbering of a paragraph, as the template set it.
    /// </summary>
    public class ListFormat
    {
        internal ListFormat()
        {
        }

        internal bool IsListItem { get; set; }

        internal int ListLevelNumber { get; set; }

        public void RemoveNumbers()
        {
            IsListItem = false;
            ListLevelNumber = 0;
        }

        public void ListOutdent()
        {
            if (ListLevelNumber > 0)
            {
                ListLevelNumber--;
            }
        }

        internal void CopyFrom(ListFormat source)
        {
            IsListItem = source.IsListItem;
            ListLevelNumber = source.ListLevelNumber;
        }
    }

    /// <summary>
    /// A node inside a paragraph that carries character formatting.
    /// </summary>
    public abstract class Inline : Node
    {
        internal Inline(Document document)
            : base(document)
        {
            Font = new Font();
        }

        public Font Font { get; private set; }

        /// <summary>The template's run properties (highlight, spacing, language).</summary>
        internal W.RunProperties Properties { get; set; }
    }

    /// <summary>
    /// A run of text. Besides plain characters it may hold ControlChar.PageBreak, a line break
    /// ("\v") and tabs.
    /// </summary>
    public class Run : Inline
    {
        public Run(Document document, string text)
            : base(document)
        {
            Text = text;
        }

        public override NodeType NodeType
        {
            get { return NodeType.Run; }
        }

        public string Text { get; set; }
    }

    /// <summary>
    /// Character formatting. An empty name or a size of 0 leaves the paragraph style's font, and
    /// Color.Empty its colour.
    /// </summary>
    public class Font
    {
        internal Font()
        {
            Color = Color.Empty;
        }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public Color Color { get; set; }

        public string Name { get; set; }

        public double Size { get; set; }

        public Underline Underline { get; set; }

        internal void CopyFrom(Font source)
        {
            Bold = source.Bold;
            Italic = source.Italic;
            Color = source.Color;
            Name = source.Name;
            Size = source.Size;
            Underline = source.Underline;
        }
    }
}

namespace Aspose.Words.Fonts
{
    /// <summary>
    /// Font sources of the document engine; the stand-in takes fonts from the saved document's
    /// styles and holds no settings of its own.
    /// </summary>
    internal static class FontSettings
    {
    }
}
