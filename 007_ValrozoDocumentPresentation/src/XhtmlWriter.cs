using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using Valrozo.Document.Model;

namespace Valrozo.Document.Presentation
{
    /// <summary>
    /// Visits a <see cref="DocumentBase"/> and provides a document in XHTML-format.
    /// </summary>
    public class XhtmlWriter : DocumentVisitor
    {
        #region Protected Fields

        protected int chunkCounter;
        protected XElement documentbody;
        protected IList<FootnoteContentData> footnotesForCurrentSection;
        protected Stack<XElement> sections;
        protected Stack<XElement> startedLists;

        /// <summary>
        /// The current parent-element for list-items or null when there is no list-container.
        /// </summary>
        protected XElement currentList;

        /// <summary>
        /// The current parent-element for list-items or null when there is no list-item-container.
        /// </summary>
        protected XElement currentListItem;

        /// <summary>
        /// The current parent-element for block-elements or null when there is no paragraph-container.
        /// </summary>
        protected XElement currentParagraph;

        protected XElement quoteContainer;

        protected XElement currentTableCell;

        private XElement currentTableRow;

        private XElement currentTableTable;

        #endregion

        #region Static Fields

        /// <summary>
        /// The namespace which is used for webpages: http://www.w3.org/1999/xhtml.
        /// </summary>
        protected static readonly XNamespace ns = "http://www.w3.org/1999/xhtml";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public XhtmlWriter()
        {
        }

        #endregion

        #region Enums

        /// <summary>
        /// Specifies the type of a (x)html unordered list.
        /// </summary>
        protected enum HtmlUnorderedListTypes
        {
            Disc,
            Circle,
            Square
        }

        /// <summary>
        /// Specifies the type of a (x)html ordered list.
        /// </summary>
        protected enum HtmlOrderedListTypes
        {
            Decimal,
            UpperLatin,
            LowerLatin,
            UpperRoman,
            LowerRoman
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Converts a <see cref="ListType"/> value to its corresponding <see cref="HtmlOrderedListTypes"/> value.
        /// </summary>
        /// <param name="listType">The ListType value to convert.</param>
        /// <returns>The converted result.</returns>
        protected static HtmlOrderedListTypes ConvertListType(ListType listType)
        {
            // Only ordered list types can be mapped; passing Unordered throws.
            switch (listType)
            {
                case ListType.Numeral:
                    return HtmlOrderedListTypes.Decimal;
                case ListType.UpperAlpha:
                    return HtmlOrderedListTypes.UpperLatin;
                case ListType.LowerAlpha:
                    return HtmlOrderedListTypes.LowerLatin;
                case ListType.UpperRoman:
                    return HtmlOrderedListTypes.UpperRoman;
                case ListType.LowerRoman:
                    return HtmlOrderedListTypes.LowerRoman;
                default:
                    throw new ArgumentException("Invalid value for listType");
            }
        }

        /// <summary>
        /// Creates a default xhtml body element.
        /// </summary>
        /// <returns></returns>
        protected static XElement CreateBody()
        {
            return new XElement(ns + "body");
        }


        /// <summary>
        /// Creates a xhtml definition list-element [dl].
        /// </summary>
        /// <param name="className">The class attribute of the list.</param>
        /// <returns></returns>
        protected static XElement CreateDefinitionList(string className = null)
        {
            // An empty class name gives a dl without a class attribute.
            if (String.IsNullOrEmpty(className))
                return new XElement(ns + "dl");

            return new XElement(ns + "dl",
                                new XAttribute("class", className)
                );
        }

        /// <summary>
        /// Creates a xhtml definition list-element with a single line of definition [dd].
        /// </summary>
        /// <param name="text">The text of the definitionlist definition.</param>
        /// <param name="className">The class attribute of the definitionlist definition.</param>
        /// <returns></returns>
        protected static XElement CreateDefinitionListDefinition(string text = null, string className = null, string id = null)
        {
            return new XElement(ns + "dd", 
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                String.IsNullOrEmpty(id) ? null : new XAttribute("id", id),
                                text );
        }

        ///<summary>
        /// Creates a xhtml definition list-element with a single line of definition [dd].
        /// </summary>
        /// <param name="content">The content of the definition list defintion.</param>
        /// <param name="className">The class attribute of the definition list definition.</param>
        /// <param name="id">The id attribute of the definition list definition.</param>
        /// <returns></returns>
        protected static XElement CreateDefinitionListDefinition(IEnumerable<XElement> content = null, string className = null, string id = null)
        {
            return new XElement(ns + "dd",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                String.IsNullOrEmpty(id) ? null : new XAttribute("id", id),
                                content );
        }

        /// <summary>
        /// Creates an xhtml definition list-term element [dt].
        /// </summary>
        /// <param name="text">The text of the definitionlist term.</param>
        /// <param name="className">The class attribute of the definitionlist term.</param>
        /// <param name="id">The id attribute of the definitionlist term.</param>
        /// <returns></returns>
        protected static XElement CreateDefinitionListTerm(string text = null, string className = null, string id = null)
        {
            return new XElement(ns + "dt",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                String.IsNullOrEmpty(id) ? null : new XAttribute("id", id),
                                text );
        }

        /// <summary>
        /// Creates a xhtml-div element.
        /// </summary>
        /// <param name="className">The class attribute of the div.</param>
        /// <param name="id">The id attribute of the div.</param>
        /// <returns></returns>
        protected static XElement CreateDiv(string className = null, string id = null)
        {
            return new XElement(ns + "div",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                String.IsNullOrEmpty(id) ? null : new XAttribute("id", id)
                    );
        }

        /// <summary>
        /// Creates a xhtml definition list with the class "Footnotes" that contains all given footnotes.
        /// </summary>
        /// <param name="footnotesForCurrentSection">The footnote content.</param>
        /// <returns>A definition list element with the footnotes.</returns>
        protected static XElement CreateFootnoteList(IEnumerable<FootnoteContentData> footnotesForCurrentSection)
        {
            var footnoteSection = CreateDefinitionList("Footnotes");
            foreach (var footnote in footnotesForCurrentSection)
            {
                // Term and definition get the ids "fnt" and "fnd" followed by the number, e.g.
                // "fnt3" and "fnd3". References link to the fnt id.
                footnoteSection.Add(CreateDefinitionListTerm(footnote.Number, null, "fnt" + footnote.Number));
                // Each part of the footnote becomes its own paragraph inside the dd.
                footnoteSection.Add(CreateDefinitionListDefinition((from x in footnote
                                                                   select CreateParagraph(x.Text)),
                                                                   null, "fnd" + footnote.Number));
            }
            return footnoteSection;
        }

        /// <summary>
        /// Creates a xhtml-hn-element.
        /// </summary>
        /// <param name="text">The text of the heading.</param>
        /// <param name="level">The level of the heading-element. 1 = h1, 2 = h2 etc. Levels above 6 are limited to 6.</param>
        /// <param name="className">The class attribute of the heading- element.</param>
        /// <returns></returns>
        protected static XElement CreateHeading(string text = null, int level = 0, string className = null)
        {
            // Levels above 6 are clamped, since XHTML only has h1 to h6. A level of 0 or below
            // produces an element named "h".
            if (level > 6)
            {
                level = 6;
            }
            var heading = String.Format(@"h{0}", (level > 0 ? level.ToString() : String.Empty));
            return new XElement(ns + heading,
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                text);
        }

        /// <summary>
        /// Creates a xhtml-hyperlink element.
        /// </summary>
        /// <param name="text">The text of the link.</param>
        /// <param name="target">The href attribute of the link.</param>
        /// <param name="className">The class attribute of the link.</param>
        /// <param name="title">The title of the link.</param>
        /// <returns></returns>
        protected static XElement CreateHyperlink(string text = null, string target = null, string className = null,
                                   string title = null)
        {
            return new XElement(ns + "a",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                new XAttribute("href", (String.IsNullOrEmpty(target) ? "#" : target)),
                                String.IsNullOrEmpty(title) ? null : new XAttribute("title", title),
                                text);
        }

        /// <summary>
        /// Creates a xhtml-image element.
        /// </summary>
        /// <param name="url">The src attribute of the image.</param>
        /// <param name="thumbUrl">A source-url to a (smaller) thumbnailversion of the image.</param>
        /// <param name="alt">The alt text of the image.</param>
        /// <param name="className">The class attribute of the image.</param>
        /// <returns></returns>
        protected static XElement CreateImage(string url = null, string thumbUrl = null, string alt = null,
                                string className = null)
        {
            var image = new XElement(ns + "img",
                                    String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                    String.IsNullOrEmpty(url) ? null : new XAttribute("src", (String.IsNullOrEmpty(thumbUrl) ? url : thumbUrl)),
                                    String.IsNullOrEmpty(alt) ? null : new XAttribute("alt", alt)                                    
            );

            if (String.IsNullOrEmpty(thumbUrl)) return image;

            var container = CreateHyperlink(null, url, className, alt);
            container.Add(image);
            return container;
        }

        /// <summary>
        /// Creates a xhtml-li- list item element.
        /// </summary>
        /// <param name="value">The value of the listitem. With ordered lists this can be a seperate value (other then the position in the list).</param>
        /// <param name="className">The class attribute of the list item.</param>
        /// <returns></returns>
        protected static XElement CreateListItem(int? value = null, string className = null)
        {
            return new XElement(ns + "li",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                value.HasValue && value.Value != 0 ? new XAttribute("value", Math.Abs(value.Value)) : null
                );
        }

        /// <summary>
        /// Creates an ordered list [ol] element with the specified type.
        /// </summary>
        /// <param name="listType">The type of ordered list-element to create.</param>
        /// <param name="className">The class attribute of the list.</param>
        /// <returns>An <see cref="XElement"/> representing an ordered list-element.</returns>
        /// <exception cref="ArgumentOutOfRangeException">From <see cref="GetHtmlOrderedListTypeName"/>,
        /// when the value for listType is invalid.</exception>
        protected static XElement CreateOrderedList(HtmlOrderedListTypes listType = HtmlOrderedListTypes.Decimal,
                                                    string className = null)
        {
            return new XElement(ns + "ol",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                listType == HtmlOrderedListTypes.Decimal ? null : new XAttribute("type", GetHtmlOrderedListTypeName(listType))
                    );
        }

        /// <summary>
        /// Creates a xhtml-paragraph [p] element.
        /// </summary>
        /// <param name="text">The text of the paragraph.</param>
        /// <param name="className">The class attribute of the paragraph.</param>
        /// <returns></returns>
        protected static XElement CreateParagraph(string text = null, string className = null)
        {
            return new XElement(ns + "p",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                String.IsNullOrEmpty(text) ? null : text
                    );
        }

        /// <summary>
        /// Creates a xhtml-span [span] element.
        /// </summary>
        /// <param name="text">The text of the span.</param>
        /// <param name="className">The class attribute of the span element.</param>
        /// <param name="id">The id attribute of the span element.</param>
        /// <param name="title">The title attribute of the span element.</param>
        /// <returns></returns>
        protected static XElement CreateSpan(string text = null, string className = null, string id = null,
                              string title = null)
        {
            return new XElement(ns + "span",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                String.IsNullOrEmpty(id) ? null : new XAttribute("id", id),
                                String.IsNullOrEmpty(title) ? null : new XAttribute("title", title),
                                String.IsNullOrEmpty(text) ? null : text
                    );
        }

        /// <summary>
        /// Creates a xhtml-superscript element.
        /// </summary>
        /// <param name="text">The text of the element.</param>
        /// <param name="className">The class attribute of the element.</param>
        /// <returns></returns>
        protected static XElement CreateSuperscript(string text = null, string className = null)
        {
            return new XElement(ns + "sup",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                String.IsNullOrEmpty(text) ? null : text
                    );
        }

        /// <summary>
        /// Creates a xhtml-table element.
        /// </summary>
        /// <param name="className">The class attribute of the table.</param>
        /// <param name="id">The id attribute of the table.</param>
        /// <returns></returns>
        protected static XElement CreateTable(string className = null, string id = null)
        {
            return new XElement(ns + "table",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                String.IsNullOrEmpty(id) ? null : new XAttribute("id", id)
                    );
        }

        /// <summary>
        /// Creates a xhtml-table cell container.
        /// </summary>
        /// <param name="isHeader">Is this a header cell or a normal cell?</param>
        /// <param name="className">The class attribute of the table cell.</param>
        /// <param name="id">The id attribute of the table cell.</param>
        /// <param name="width">The width attribute of the table cell.</param>
        /// <returns></returns>
        protected static XElement CreateTableCell(bool isHeader = false, string className = null, string id = null,
                                  string width = null)
        {
            return new XElement(ns + (isHeader ? "th" : "td"),
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                String.IsNullOrEmpty(id) ? null : new XAttribute("id", id),
                                String.IsNullOrEmpty(width) ? null : new XAttribute("width", width)
                    );
        }

        /// <summary>
        /// Creates a xhtml-table row container
        /// </summary>
        /// <param name="className">The class attribute of the table row.</param>
        /// <param name="id">The id attribute of the table row.</param>
        /// <returns></returns>
        protected static XElement CreateTableRow(string className = null, string id = null)
        {
            return new XElement(ns + "tr",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                String.IsNullOrEmpty(id) ? null : new XAttribute("id", id)
                    );
        }

        /// <summary>
        /// Creates an unordered list [ul] element with optional type.
        /// </summary>
        /// <param name="listType">The type of unordered elements for this UL
        /// or <see cref="HtmlUnorderedListTypes"/>.Disc as default.</param>
        /// <param name="className">The class attribute of the unordered list.</param>
        /// <returns></returns>
        protected static XElement CreateUnorderedList(HtmlUnorderedListTypes listType = HtmlUnorderedListTypes.Disc,
                                                      string className = null)
        {
            return new XElement(ns + "ul",
                                String.IsNullOrEmpty(className) ? null : new XAttribute("class", className),
                                listType == HtmlUnorderedListTypes.Disc ? null : new XAttribute("type", listType.ToString().ToLower())
                    );
        }

        /// <summary>
        /// Provides any additional content for the sidebar
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerable<XElement> ProvideSidebarContent()
        {
            // Null means no extra sidebar content; the sidebar div stays empty.
            return null;
        }

        /// <summary>
        /// Creates an XHTML-document.
        /// </summary>
        /// <param name="title">Title of the document.</param>
        /// <param name="stylesheetPath">Stylesheet to use.</param>
        /// <param name="bodyContent">The content of the body.</param>
        /// <param name="footerJSScripts">The javascript-files to include for this document.</param>
        /// <param name="sidebarContent">Extra content for the sidebar.</param>
        /// <param name="headTitle">Overrides for title of the document.</param>
        /// <returns>An XHTML- <see cref="XDocument"/>.</returns>
        protected static XDocument CreateXhtmlDocument(string title = null, string stylesheetPath = null,
                                     IEnumerable<XElement> bodyContent = null,
                                     IEnumerable<string> footerJSScripts = null,
                                     IEnumerable<XElement> sidebarContent = null,
                                     string headTitle = null)
        {
            var doctype = new XDocumentType("html", "-//W3C//DTD XHTML 1.0 Transitional//EN",
                                            @"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd", null);


            var pageWrapper = CreateDiv("pagewrapper");

            var titleSection = CreateDiv("titlesection");
            // With no title, adding null leaves the title section empty, so no h1 is written.
            titleSection.Add(String.IsNullOrEmpty(title) ? null : CreateHeading(title, 1));

            var mainSection = CreateDiv("mainsection");
            var contentSection = CreateDiv("contentsection");
            // Adding a null sequence adds nothing, so empty content gives an empty div.
            contentSection.Add(bodyContent);
            var sidebarSection = CreateDiv("sidebarsection");
            sidebarSection.Add(sidebarContent);
            mainSection.Add(contentSection, sidebarSection);

            var footerSection = CreateDiv("footersection");
            footerSection.Add(CreateParagraph("Copyright © [[publicationyear]] Voorbeeld Uitgeverij. Alle rechten zijn voorbehouden."));

            pageWrapper.Add(titleSection, mainSection, footerSection);

            var htmlbody = new XElement(ns + "html", new[] {
                                        new XElement(ns + "head", new[]{
                                                        !String.IsNullOrEmpty(title) || !String.IsNullOrEmpty(headTitle) ?
                                                                new XElement(ns + "title", !String.IsNullOrEmpty(headTitle) ? headTitle : title)
                                                        : null,
                                                        !String.IsNullOrEmpty(stylesheetPath) ?
                                                                new XElement(ns + "link",
                                                                             new XAttribute("href",stylesheetPath),
                                                                             new XAttribute("rel","stylesheet"),
                                                                             new XAttribute("type","text/css")
                                                                )
                                                        : null

                                        }),
                                        new XElement(ns + "body", new object[]{
                                                        pageWrapper,
                                                        from x in footerJSScripts
                                                            select new XElement("script",
                                                                                new XAttribute("type", "text/javascript"),
                                                                                new XAttribute("src", x) ,
                                                                                new XText("")
                                                                        )

                                        })
                                });

            // The declaration is UTF-8 with standalone="no", and it is followed by the XHTML 1.0
            // Transitional doctype.
            return new XDocument(new XDeclaration("1.0", "utf-8", "no"), doctype, htmlbody);
        }

        /// <summary>
        /// Gets the html unordered list type.
        /// </summary>
        /// <param name="listType">Type of the list.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">listType contains an invalid value.</exception>
        protected static HtmlUnorderedListTypes GetHtmlUnorderedListType(ListType listType)
        {
            // Unordered lists always map to Disc; any other type throws.
            if (listType == ListType.Bullet)
            {
                return HtmlUnorderedListTypes.Disc;
            }
            throw new ArgumentException("Invalid value for listType");
        }

        /// <summary>
        /// Gets an element collection with the hyperlinks that are decendants from the root element
        /// that have the specified class association.
        /// </summary>
        /// <param name="root">The root element to search from.</param>
        /// <param name="className">The class to search for.</param>
        /// <returns>The link elements with the specified class association.</returns>
        protected static IEnumerable<XElement> GetHyperlinksWithClass(XElement root, string className)
        {
            // Only links whose class equals className exactly are returned. A link with class "a
            // b" does not match "a". Links without a class compare as the empty string.
            return (from link in root.Descendants(ns + "a") 
             let classAttribute = link.Attribute("class") 
             let classAttributeValue = classAttribute != null ? classAttribute.Value : String.Empty 
             where classAttributeValue == className 
             select link);
        }

        /// <summary>
        /// Determines whether the specified list type is an ordered list.
        /// </summary>
        /// <param name="type">The list type.</param>
        /// <returns>
        /// 	<c>true</c> when the specified list type is an ordered list; otherwise, <c>false</c>.
        /// </returns>
        protected static bool IsOrderedList(ListType type)
        {
            return
                (
                    type == ListType.Numeral ||
                    type == ListType.UpperAlpha ||
                    type == ListType.LowerAlpha ||
                    type == ListType.UpperRoman ||
                    type == ListType.LowerRoman
                );
        }

        /// <summary>
        /// Determines whether the specified list type is an unordered list.
        /// </summary>
        /// <param name="type">The list type.</param>
        /// <returns>
        /// 	<c>true</c> when the specified list type is an unordered list; otherwise, <c>false</c>.
        /// </returns>
        protected static bool IsUnOrderedList(ListType type)
        {
            return type == ListType.Bullet;
        }

        /// <summary>
        /// Adds the specified block element to the current document container element.
        /// </summary>
        /// <param name="block">The block element to add to the current document container element.</param>
        protected virtual void AddBlockToContainer(XElement block)
        {
            // The body is created on first use; Init sets it to null for every document.
            if (documentbody == null)
            {
                documentbody = CreateBody();
            }

            // The innermost open list item, quote or table cell receives the block; otherwise the
            // innermost section, and then the body. A paragraph in a list inside a quote therefore
            // goes into the li, and one in a table inside a li into the cell.
            var container = new[] { currentListItem, quoteContainer, currentTableCell }
                .Where(element => element != null)
                .OrderByDescending(element => element.Ancestors().Count())
                .FirstOrDefault();
            if (container != null)
            {
                container.Add(block);
                return;
            }

            if (sections.Any())
            {
                sections.Peek().Add(block);
                return;
            }

            documentbody.Add(block);
        }

        /// <summary>
        /// Adds the specified inline element to the current paragraph container element.
        /// </summary>
        /// <param name="inline">The inline element to add to the current paragraph container element.</param>
        protected void AddInlineToContainer(XElement inline)
        {
            // Inline content arriving while no paragraph is open gets a new empty p. That p is
            // placed through the same rules as any other block.
            if (currentParagraph == null)
            {
                currentParagraph = CreateParagraph();
                AddBlockToContainer(currentParagraph);
            }

            currentParagraph.Add(inline);
        }

        /// <summary>
        /// Adds the specified list element to the started lists.
        /// </summary>
        /// <param name="list">The list.</param>
        protected void AddListToStartedLists(XElement list)
        {
            // The stack is created lazily, because Init sets it to null.
            if (startedLists == null)
            {
                startedLists = new Stack<XElement>();
            }
            startedLists.Push(list);
        }

        /// <summary>
        /// Creates the chunk elements of the document.
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerable<XElement> CreateChunks()
        {
            if (documentbody == null)
            {
                yield break;
            }

            // Each direct child of the body becomes its own chunk page. The counter goes up before
            // the yield, so a consumer that reads chunkCounter while handling an element gets that
            // element's 1-based number.
            foreach (var c in documentbody.Elements())
            {
                chunkCounter++;
                yield return c;
            }
        }

        /// <summary>
        /// Creates a xhtml-chunked document and optionally splits it into separate chunks.
        /// </summary>
        /// <param name="section">The section to write the xhtml-document for.</param>
        /// <param name="chunk">Indicates whether or not to chunk the document.</param>
        /// <returns>An array of file information for each chunk.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="section"/> is null.</exception>
        protected ChunkInfo[] CreateDocument(DocumentBase section, bool chunk = false)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section", "section is null.");
            }

            Init();
            section.Accept(this);
            PostProcess();

            if (chunk)
            {
                chunkCounter = 0; // reset counter

                if (documentbody != null)
                {
                    // chunkCounter is reset before the query runs and is advanced inside
                    // CreateChunks just before each yield, so ProvideChunkFileName sees the
                    // current number; ToArray forces the chunks to be built in order. Three
                    // top-level elements give chunk1.htm, chunk2.htm and chunk3.htm.
                    return (
                            from c in CreateChunks()
                            select new ChunkInfo(
                                ProvideChunkFileName(c), 
                                CreateXhtmlDocument(
                                    ProvideChunkTitle(c),
                                    @"../directive.css",
                                    new[] { c },
                                    new[] { "../jquery-1.3.2.min.js", "../jquery.qtip-1.0.0-rc3.min.js", "../valrozo.js" },
                                    ProvideSidebarContent(),
                                    ProvidePageTitle(c)
                                )
                            )
                        ).ToArray();
                }

                // With chunking on and nothing added to the body, the result is null rather than
                // an empty array.
                return null;
            }

            // Without chunking there is always exactly one page. An empty or missing body is
            // passed on as null content.
            return new[]
                       {
                           new ChunkInfo(
                               ProvideFileName(documentbody), 
                               CreateXhtmlDocument(
                                   String.Empty,
                                   @"../directive.css",
                                   documentbody != null && documentbody.Elements().Any() ? documentbody.Elements() : null,
                                   new[] { "../jquery-1.3.2.min.js", "../jquery.qtip-1.0.0-rc3.min.js", "../valrozo.js" },
                                   ProvideSidebarContent()
                               )
                           )
                       };
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected virtual void Init()
        {
            // This state is cleared before every document is visited, so one instance can write
            // several documents in turn.
            currentList = null;
            currentListItem = null;
            currentParagraph = null;
            documentbody = null;
            startedLists = null;
            sections = new Stack<XElement>();
            footnotesForCurrentSection = new List<FootnoteContentData>();
        }

        /// <summary>
        /// Post-process all rendered parts of the article.
        /// </summary>
        protected virtual void PostProcess()
        {
        }

        /// <summary>
        /// Provides the filename of a chunk.
        /// </summary>
        /// <param name="chunk">The chunk to get the filename for.</param>
        /// <returns></returns>
        protected virtual string ProvideChunkFileName(XElement chunk)
        {
            return String.Format(@"chunk{0}.htm", chunkCounter);
        }

        /// <summary>
        /// Provides the title of a chunk.
        /// </summary>
        /// <param name="chunk">The chunk to get the title for.</param>
        /// <returns></returns>
        protected virtual string ProvideChunkTitle(XElement chunk)
        {
            return String.Empty;
        }

        /// <summary>
        /// Provides the title of a webpage.
        /// </summary>
        /// <param name="chunk">The chunk to get the page title for.</param>
        /// <returns></returns>
        protected virtual string ProvidePageTitle(XElement chunk)
        {
            return String.Empty;
        }

        /// <summary>
        /// Provides the filename of a document.
        /// </summary>
        /// <param name="documentBody">The document body element.</param>
        /// <returns></returns>
        protected virtual string ProvideFileName(XElement documentBody)
        {
            return @"document.html";
        }

        /// <summary>
        /// Pushes the new section element to the section stack.
        /// </summary>
        /// <param name="item">The section to create a div-element for.</param>
        /// <returns>The element that was pushed to the stack.</returns>
        protected XElement PushNewSectionToSectionStack(SectionData item)
        {
            // The section's role becomes the class of its div. A nested section goes inside its
            // parent's div; a top-level section goes into the body, which is created if needed.
            var element = CreateDiv(item.Role);

            if (sections.Any())
            {
                sections.Peek().Add(element);
            }
            else
            {
                if (documentbody == null)
                {
                    documentbody = CreateBody();
                }
                documentbody.Add(element);
            }

            sections.Push(element);
            return element;
        }

        /// <summary>
        /// Removes the current list from the started lists.
        /// </summary>
        protected void RemoveCurrentListFromStartedLists()
        {
            // After the nested list is popped, the enclosing list and its last item become current
            // again, so content after the nested list continues in the outer item. Last() throws
            // when the enclosing list holds no li yet.
            startedLists.Pop();
            currentList = startedLists.Count > 0 ? startedLists.Peek() : null;
            currentListItem = currentList != null ? currentList.Elements().Last() : null;
        }

        /// <summary>
        /// Visits the specified Object Data instance.
        /// </summary>
        /// <param name="item">The Object Data instance to visit.</param>
        /// <returns>The action to take.</returns>
        protected override DocumentVisitorAction VisitBridgeheadData(BridgeheadData item)
        {
            var section = CreateHeading(item.Text, 2, "Bridgehead");
            AddBlockToContainer(section);

            // The heading becomes the inline container, so references or runs that follow are
            // appended inside the heading until a new paragraph starts.
            currentParagraph = section;
            return base.VisitBridgeheadData(item);
        }

        /// <summary>
        /// Visits the specified citate block data item.
        /// </summary>
        /// <param name="item">The citate block data.</param>
        protected override DocumentVisitorAction VisitCitateBlockDataEnd(CitateBlockData item)
        {
            // Leaving the quote sends later blocks back to the enclosing list item, table cell,
            // section or body.
            quoteContainer = null;
            return base.VisitCitateBlockDataEnd(item);
        }

        /// <summary>
        /// Visits the specified citate block data item.
        /// </summary>
        /// <param name="item">The citate block data.</param>
        protected override DocumentVisitorAction VisitCitateBlockDataStart(CitateBlockData item)
        {
            // A quote without a role gets the class "Quote".
            var container = CreateDiv(String.IsNullOrEmpty(item.Role) ? "Quote" : item.Role);
            AddBlockToContainer(container);
            quoteContainer = container;

            return base.VisitCitateBlockDataStart(item);
        }

        /// <summary>
        /// Visits the specified footnote content data item.
        /// </summary>
        /// <param name="item">The footnote content data instance.</param>
        protected override DocumentVisitorAction VisitFootnoteContentDataStart(FootnoteContentData item)
        {
            // The footnote body is only collected here; its children are skipped and are rendered
            // as a definition list when the section ends.
            footnotesForCurrentSection.Add(item);

            return DocumentVisitorAction.SkipThisNode;
        }

        /// <summary>
        /// Visits the specified footnote reference.
        /// </summary>
        /// <param name="footnoteReference">The footnote reference.</param>
        protected override DocumentVisitorAction VisitFootnoteReferenceData(FootnoteReferenceData footnoteReference)
        {
            // Accepts "[12]" as well as "12" and keeps only the digits, giving href "#fnt12". That
            // is the id of the term that CreateFootnoteList writes for footnote 12. Text without
            // digits yields an empty number and href "#fnt".
            var footNumber = Regex.Match(footnoteReference.Text, @"\[?(?<number>[\d]+)\]?").Groups["number"].Value;

            var sup = CreateSuperscript();
            sup.Add(CreateHyperlink(footNumber, String.Format(@"#fnt{0}", footNumber), "FootnoteReference"));

            AddInlineToContainer(sup);

            return base.VisitFootnoteReferenceData(footnoteReference);
        }

        /// <summary>
        /// Visits the specified hyperlink data item.
        /// </summary>
        /// <param name="item">The hyperlink data.</param>
        protected override DocumentVisitorAction VisitHyperlinkDataStart(HyperlinkData item)
        {
            // The link text is used as the href, as the visible text and as the title.
            AddInlineToContainer(CreateHyperlink(item.Text, item.Text, item.Role, item.Text));

            return DocumentVisitorAction.SkipThisNode;
        }

        /// <summary>
        /// Visits the specified image data element.
        /// </summary>
        /// <param name="item">The image data item to visit.</param>
        protected override DocumentVisitorAction VisitImageData(ImageData item)
        {
            var section = CreateImage(item.Source, item.ThumbSource,
                                      String.IsNullOrEmpty(item.ThumbSource)
                                          ? "Afbeelding"
                                          : "Klik om deze afbeelding in groter formaat te openen.", item.Role);
            AddBlockToContainer(section);

            // Clearing the paragraph means the next inline content starts a new p after the image
            // instead of joining the one before it.
            currentParagraph = null;
            return base.VisitImageData(item);
        }

        /// <summary>
        /// Visits the info data item.
        /// </summary>
        /// <param name="item">The info data item to visit.</param>
        protected override DocumentVisitorAction VisitInfoData(InfoData item)
        {
            // The heading level is the current section depth. Inside one section this gives h1,
            // inside three nested sections h3. Depths above 6 are clamped by CreateHeading.
            var section = CreateHeading(string.Format(@"{0} {1}", item.Number, item.Title), sections.Count);
            AddBlockToContainer(section);

            // Like bridgeheads, the heading takes the following inline content.
            currentParagraph = section;
            return base.VisitInfoData(item);
        }

        /// <summary>
        /// Visit the end of the list-element.
        /// </summary>
        /// <param name="item">The <see cref="ListData"/>-item to visit.</param>
        protected override DocumentVisitorAction VisitListDataEnd(ListData item)
        {
            RemoveCurrentListFromStartedLists();
            return base.VisitListDataEnd(item);
        }

        /// <summary>
        /// Visits the list-data element.
        /// </summary>
        /// <param name="item">The ListData item to visit.</param>
        protected override DocumentVisitorAction VisitListDataStart(ListData item)
        {
            XElement list;

            if (IsOrderedList(item.ListType))
            {
                list = CreateOrderedList(ConvertListType(item.ListType));
            }
            else if (IsUnOrderedList(item.ListType))
            {
                list = CreateUnorderedList(GetHtmlUnorderedListType(item.ListType));
            }
            else
            {
                // List types that are neither ordered nor unordered fall back to a lower-latin
                // ordered list.
                list = CreateOrderedList(HtmlOrderedListTypes.LowerLatin); // failsafe
            }

            // The list is pushed before it becomes current, so that
            // RemoveCurrentListFromStartedLists can restore the enclosing list afterwards.
            AddListToStartedLists(list);

            AddBlockToContainer(list);
            currentList = list;
            return base.VisitListDataStart(item);
        }

        /// <summary>
        /// Visits the specified ListItemData element.
        /// </summary>
        /// <param name="item">The ListItemData item to visit.</param>
        protected override DocumentVisitorAction VisitListItemDataStart(ListItemData item)
        {
            var listitem = CreateListItem(item.Number);

            // Items are only valid inside a started list; currentList is null outside one.
            currentList.Add(listitem);
            currentListItem = listitem;
            return base.VisitListItemDataStart(item);
        }

        /// <summary>
        /// Visits the specified paragraph data item.
        /// </summary>
        /// <param name="item">The paragraph data item to visit.</param>
        protected override DocumentVisitorAction VisitParaDataStart(ParaData item)
        {
            XElement para;

            // A paragraph whose only child is one run is written as plain text from item.Text, and
            // its children are skipped. No span and no run role is emitted in that case.
            if (item.Children.Count() == 1 && item.Children.First().GetType() == typeof(RunData))
            {
                para = CreateParagraph(item.Text, item.Role);
                AddBlockToContainer(para);
                currentParagraph = para;
                return DocumentVisitorAction.SkipThisNode;
            }

            // Paragraphs with other children start empty; their runs, links and references are
            // added as inline children.
            para = CreateParagraph(null, item.Role);
            AddBlockToContainer(para);
            currentParagraph = para;

            return base.VisitParaDataStart(item);
        }

        /// <summary>
        /// Visits the specified run data item.
        /// </summary>
        /// <param name="item">The run data to visit.</param>
        protected override DocumentVisitorAction VisitRunData(RunData item)
        {
            // Empty runs produce no span at all.
            if (!String.IsNullOrEmpty(item.Text))
            {
                AddInlineToContainer(CreateSpan(item.Text, item.Role));
            }
            
            return base.VisitRunData(item);
        }

        /// <summary>
        /// Visit the end of the section element.
        /// </summary>
        /// <param name="item">The SectionData item to visit.</param>
        protected override DocumentVisitorAction VisitSectionDataEnd(SectionData item)
        {

            // The footnote list is added before the section is popped, so it lands inside the
            // section's div unless a list item, quote or table cell is still open.
            if (footnotesForCurrentSection.Any())
            {
                var footnoteList = CreateFootnoteList(footnotesForCurrentSection);
                AddBlockToContainer(footnoteList);
            }

            // The list is cleared for every section, so footnotes never carry over into the next
            // section.
            footnotesForCurrentSection.Clear();
            
            // Each end must match a start, because Pop throws on an empty stack.
            sections.Pop();
            return base.VisitSectionDataEnd(item);
        }

        /// <summary>
        /// Visit the section element.
        /// </summary>
        /// <param name="item">The SectionData item to visit.</param>
        protected override DocumentVisitorAction VisitSectionDataStart(SectionData item)
        {
            PushNewSectionToSectionStack(item);
            return base.VisitSectionDataStart(item);
        }

        /// <summary>
        /// Visits the table cell data item.
        /// </summary>
        /// <param name="item">The table cell data item.</param>
        protected override DocumentVisitorAction VisitTableCellDataEnd(TableCellData item)
        {
            // After the cell ends, blocks go to the section or body again unless a list or quote
            // is open.
            currentTableCell = null;
            return base.VisitTableCellDataEnd(item);
        }

        /// <summary>
        /// Visits the table cell data item.
        /// </summary>
        /// <param name="item">The table cell data item.</param>
        /// <returns></returns>
        protected override DocumentVisitorAction VisitTableCellDataStart(TableCellData item)
        {
            // The cell counts as a header cell when its grandparent, the row group above its row,
            // is a header row group. This assumes the cell, row, group nesting.
            var isHeader = item.Parent.Parent.GetType() == typeof (TableHeaderRowGroupData);
            currentTableCell = CreateTableCell(isHeader, width: item.Width);
            // A row must have been started before the cell, otherwise currentTableRow is null.
            currentTableRow.Add(currentTableCell);

            return base.VisitTableCellDataStart(item);
        }

        /// <summary>
        /// Visits the table data.
        /// </summary>
        /// <param name="item">The table data item.</param>
        /// <returns></returns>
        protected override DocumentVisitorAction VisitTableDataEnd(TableData item)
        {
            currentTableTable = null;
            return base.VisitTableDataEnd(item);
        }

        /// <summary>
        /// Visits the table data.
        /// </summary>
        /// <param name="item">The table data item.</param>
        protected override DocumentVisitorAction VisitTableDataStart(TableData item)
        {
            currentTableTable = CreateTable(item.Role);
            AddBlockToContainer(currentTableTable);

            return base.VisitTableDataStart(item);
        }

        /// <summary>
        /// Visits the table row data item.
        /// </summary>
        /// <param name="item">The table row data item.</param>
        protected override DocumentVisitorAction VisitTableRowDataEnd(TableRowData item)
        {
            currentTableRow = null;
            return base.VisitTableRowDataEnd(item);
        }

        /// <summary>
        /// Visits the table row data item.
        /// </summary>
        /// <param name="item">The table row data item.</param>
        protected override DocumentVisitorAction VisitTableRowDataStart(TableRowData item)
        {
            currentTableRow = CreateTableRow();
            // A table must have been started before the row.
            currentTableTable.Add(currentTableRow);

            return base.VisitTableRowDataStart(item);
        }

        /// <summary>
        /// Returns the value of the html type attribute for the ordered list type.
        /// </summary>
        /// <param name="listType"></param>
        /// <returns></returns>
        private static string GetHtmlOrderedListTypeName(HtmlOrderedListTypes listType)
        {
            // These are the values of the HTML type attribute on ol.
            switch (listType)
            {
                case HtmlOrderedListTypes.Decimal:
                    return "1";
                case HtmlOrderedListTypes.UpperLatin:
                    return "A";
                case HtmlOrderedListTypes.LowerLatin:
                    return "a";
                case HtmlOrderedListTypes.UpperRoman:
                    return "I";
                case HtmlOrderedListTypes.LowerRoman:
                    return "i";
                default:
                    throw new ArgumentOutOfRangeException("listType", "unknown value");
            }
        }
        #endregion
    }
}
