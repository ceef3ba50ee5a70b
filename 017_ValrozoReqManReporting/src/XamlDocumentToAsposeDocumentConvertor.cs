/*
 * Turns XAML-style document content into Aspose.Words output by reacting to the parse callbacks of
 * XamlDocumentConvertorBase. Used through the base conversion, it creates a fresh Document in
 * Initialize and hands it out as ConvertedValue in Teardown. Through Convert(builder, content) it
 * writes into the caller's DocumentBuilder instead. Paragraph text is written with the builder,
 * list items track whether one is open, and closing a list adjusts list formatting.
 */
namespace Valrozo.ReqMan.Reporting
{
    using System;
    using Aspose.Words;
    using System.Xml.Linq;
    using Valrozo.ReqMan.Infrastructure;

    public class XamlDocumentToAsposeDocumentConvertor : XamlDocumentConvertorBase<Document>
    {
        private DocumentBuilder builder;
        private bool doNotConvertToDocument;
        private Document document;
        private bool listItemStarted;

        public void Convert(DocumentBuilder builder, string content)
        {
            this.builder = builder;
            document = builder.Document;

            // While this flag is set, Initialize keeps the caller's builder and Teardown does not
            // assign ConvertedValue, so the text lands at the builder's current position.
            this.doNotConvertToDocument = true;
            base.Convert(content);
            this.doNotConvertToDocument = false;
        }

        protected override void Initialize()
        {
            base.Initialize();
            if (!doNotConvertToDocument)
            {
                document = new Document();
                builder = new DocumentBuilder(document);
            }
        }

        protected override void OnListEnd(XElement listElement)
        {
            base.OnListEnd(listElement);

            // If no started lists remain after the base handling, numbering is removed for the
            // following paragraphs; otherwise the builder steps out one nesting level.
            if (StartedLists.Count == 0)
            {
                builder.ListFormat.RemoveNumbers();
            }
            else
            {
                builder.ListFormat.ListOutdent();
            }
        }

        protected override void OnListItemEnd(XElement listItemElement,
            bool firstItemInParentContainer, bool lastItemInParentContainer)
        {
            base.OnListItemEnd(listItemElement, firstItemInParentContainer, lastItemInParentContainer);

            listItemStarted = false;
        }

        protected override void OnListItemStart(XElement listItemElement,
            bool firstItemInParentContainer, bool lastItemInParentContainer)
        {
            base.OnListItemStart(listItemElement, firstItemInParentContainer, lastItemInParentContainer);

            listItemStarted = true;
        }

        protected override void OnParagraphContent(string content, bool firstItemInParentContainer,
            bool lastItemInParentContainer, bool nextIsParagraph)
        {
            base.OnParagraphContent(content, firstItemInParentContainer, lastItemInParentContainer, nextIsParagraph);

            // Inside a list item with another paragraph following, a line break instead of a
            // paragraph end keeps the next text in the same list paragraph, so it gets no new
            // bullet or number.
            if (listItemStarted && nextIsParagraph)
            {
                builder.Write(StripInsignificantWhiteSpace(content));
                builder.InsertBreak(BreakType.LineBreak);
                return;
            }

            builder.Writeln(StripInsignificantWhiteSpace(content));
        }

        protected override void OnParagraphEnd(XElement paragraphElement, bool firstItemInParentContainer,
            bool lastItemInParentContainer, bool nextIsParagraph)
        {
            base.OnParagraphEnd(paragraphElement, firstItemInParentContainer, lastItemInParentContainer, nextIsParagraph);
        }

        protected override void OnParagraphStart(XElement paragraphElement, bool firstItemInParentContainer,
            bool lastItemInParentContainer, bool nextIsParagraph)
        {
            base.OnParagraphStart(paragraphElement, firstItemInParentContainer, lastItemInParentContainer, nextIsParagraph);
        }

        protected override void OnRootStart(XElement rootElement)
        {
            base.OnRootStart(rootElement);
        }

        protected override void Teardown()
        {
            base.Teardown();

            if (!doNotConvertToDocument)
            {
                ConvertedValue = document;
            }

            // Clears per-conversion state, including the flag Convert set, so the instance can be
            // reused.
            document = null;
            builder = null;
            doNotConvertToDocument = false;
            listItemStarted = false;
        }
    }
}
