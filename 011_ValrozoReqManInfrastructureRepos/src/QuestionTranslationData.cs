/*
 * One language's wording of a question, rendered as a single Paragraph element.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System;
    using System.Xml.Linq;
    using Valrozo.ReqMan.Model;
    using Valrozo.Serialization.Xml;

    public class QuestionTranslationData : ILocalized
    {
        public QuestionTranslationData()
            : this(null, null)
        {
        }

        public QuestionTranslationData(string language, string text)
        {
            Language = language;
            Text = text;
        }

        public string Language { get; set; }

        public string Text { get; set; }

        public XElement ToXamlElement()
        {
            // Null or empty text throws instead of producing an empty paragraph; XElement escapes
            // the string itself, so unlike ParagraphData no manual escaping is needed.
            if (string.IsNullOrEmpty(Text))
            {
                throw new InvalidOperationException("Question contains no text.");
            }

            return new XElement("Paragraph", Text);
        }
    }
}
