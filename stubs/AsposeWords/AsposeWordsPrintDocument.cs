// Stand-in for the Aspose.Words document engine's print rendering: a plain print document that
// prints the text of the document's paragraphs (table cells one after another) in one font, line
// by line within the page margins; it does not lay out Word formatting.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;

using Aspose.Words.Fields;

namespace Aspose.Words.Rendering
{
    public class AsposeWordsPrintDocument : PrintDocument
    {
        private readonly Document document;
        private Queue<string> lines;

        public AsposeWordsPrintDocument(Document document)
        {
            this.document = document;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            lines = new Queue<string>(document.GetChildNodes(NodeType.Paragraph, true).ToArray().Cast<Paragraph>().Select(GetText));
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            using (var font = new System.Drawing.Font(FontFamily.GenericSansSerif, 10))
            {
                float top = e.MarginBounds.Top;
                while (lines.Count > 0)
                {
                    SizeF size = e.Graphics.MeasureString(lines.Peek(), font, e.MarginBounds.Width);
                    bool pageBreak = lines.Peek().StartsWith(ControlChar.PageBreak);
                    if ((top + size.Height > e.MarginBounds.Bottom || pageBreak) && top > e.MarginBounds.Top)
                    {
                        break;
                    }

                    string line = lines.Dequeue().Replace(ControlChar.PageBreak, String.Empty);
                    e.Graphics.DrawString(line, font, Brushes.Black, new RectangleF(e.MarginBounds.Left, top, e.MarginBounds.Width, size.Height));
                    top += Math.Max(size.Height, font.GetHeight(e.Graphics));
                }
            }

            e.HasMorePages = lines.Count > 0;
        }

        /// <summary>
        /// The paragraph's visible text: runs outside field codes, line breaks as new lines.
        /// </summary>
        private static string GetText(Paragraph paragraph)
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<Node, bool> node in FieldCode.MarkFieldCodes(paragraph))
            {
                var run = node.Key as Run;
                if (run != null && !node.Value)
                {
                    text.Append(run.Text.Replace(ControlChar.LineBreak, Environment.NewLine));
                }
            }

            return text.ToString();
        }
    }
}
