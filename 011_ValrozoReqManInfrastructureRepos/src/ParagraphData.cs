/*
 * Text paragraph block rendered as a XAML Paragraph element.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System.Security;

    using System.Xml.Linq;

    using Valrozo.Serialization.Xml;

    public class ParagraphData : BlockItemData
    {
        public ParagraphData()
            : this(null)
        {
        }

        public ParagraphData(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public override XElement ToXamlElement()
        {
            // Escape turns markup characters into entities so Parse keeps them as text; a null
            // Text escapes to null and yields an empty Paragraph.
            return XElement.Parse(string.Format("<Paragraph>{0}</Paragraph>", SecurityElement.Escape(Text)));
        }
    }
}
