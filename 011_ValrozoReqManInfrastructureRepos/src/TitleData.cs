/*
 * A localized section title made of an optional prefix, number, official text and unofficial text.
 * FullTitle joins whichever of these are non-empty into one display string. Official text always
 * takes precedence over unofficial text, which is shown in square brackets.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System.Text;

    public class TitleData : SectionContentData, ILocalized
    {
        public TitleData()
        {
        }

        public TitleData(string language, string number = null, string text = null, string prefix = null)
        {
            Language = language;
            Number = number;
            Prefix = prefix;
            Text = text;
        }

        public string Language { get; set; }

        public string Number { get; set; }

        public string Prefix { get; set; }

        public string Text { get; set; }

        public string UnofficialText { get; set; }

        public string FullTitle
        {
            get
            {
                var result = new StringBuilder();
                // Null and empty strings are treated alike, so an empty part adds nothing, not
                // even a separator.
                var isPrefixed = Prefix != null && Prefix.Length > 0;
                var hasNumber = Number != null && Number.Length > 0;
                var hasText = Text != null && Text.Length > 0;
                var hasUnofficialText = UnofficialText != null && UnofficialText.Length > 0;

                // With a prefix, the number follows after a space and the text after " - ". For
                // example, Prefix "Sec", Number "4" and Text "Scope" give "Sec 4 - Scope", and
                // with no number they give "Sec - Scope".
                if (isPrefixed)
                {
                    result.Append(Prefix);

                    if (hasNumber)
                    {
                        result.Append(" ");
                        result.Append(Number);
                    }

                    if (hasText)
                    {
                        result.Append(" - ");
                        result.Append(Text);
                    }
                    else if (hasUnofficialText)
                    {
                        result.Append(" - ");
                        result.AppendFormat("[{0}]", UnofficialText);
                    }
                }
                else
                {
                    if (hasNumber)
                    {
                        result.Append(Number);

                        // The space is added only when some text follows, so Number "4" alone
                        // gives "4" with no trailing space.
                        if (hasText || hasUnofficialText)
                        {
                            result.Append(" ");
                        }
                    }

                    if (hasText)
                    {
                        result.Append(Text);
                    }
                    else if (hasUnofficialText)
                    {
                        result.AppendFormat("[{0}]", UnofficialText);
                    }
                }

                return result.ToString();
            }
        }
    }
}
