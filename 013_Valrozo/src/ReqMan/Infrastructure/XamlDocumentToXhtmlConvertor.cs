namespace Valrozo.ReqMan.Infrastructure 
{ 
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    
    /// <summary>
    /// Converts a xaml flow document to a xml element presentation formatted in xhtml format.
    /// </summary>
    public class XamlDocumentToXhtmlConvertor : XamlDocumentConvertorBase<XElement>
    {
        /// <summary>
        /// Each started list, list item and the root div is pushed here; the top is always the
        /// element that receives the next block. Every start that pushes must have an end that
        /// pops, or later blocks land in the wrong parent.
        /// </summary>
        private Stack<XElement> blockElementContainers;
        /// <summary>
        /// Set at paragraph start and cleared at paragraph end, so it is null outside a paragraph.
        /// </summary>
        private XElement currentParagraph;
        private XElement root;

        /// <summary>
        /// Initializes the converter with default values.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // A fresh stack per conversion, because Teardown sets it to null.
            this.blockElementContainers = new Stack<XElement>();
        }

        /// <summary>
        /// Invoked then a list end is reached.
        /// </summary>
        /// <param name="listElement">The html list element representing this list.</param>
        protected override void OnListEnd(XElement listElement)
        {
            base.OnListEnd(listElement);

            // Balances the push in OnListStart.
            this.blockElementContainers.Pop();
        }

        /// <summary>
        /// Invoked then a list item end is reached without parent paragraph.
        /// </summary>
        /// <param name="listItemElement">The html list item element representing this list item.</param>
        /// <param name="firstItemInParentContainer">Indicates whether or not this list item is first child of the parent container.</param>
        /// <param name="lastItemInParentContainer">Indicates whether or not this list is the last child of the parent container.</param>
        protected override void OnListItemEnd(XElement listItemElement, bool firstItemInParentContainer, bool lastItemInParentContainer)
        {
            base.OnListItemEnd(listItemElement, firstItemInParentContainer, lastItemInParentContainer);
            // Balances the push in OnListItemStart, so content after the item goes back into the
            // list element.
            this.blockElementContainers.Pop();
        }

        /// <summary>
        /// Invoked then a list item start is reached without parent paragraph.
        /// </summary>
        /// <param name="listItemElement">The html list item element representing this list item.</param>
        /// <param name="firstItemInParentContainer">Indicates whether or not this list item is first child of the parent container.</param>
        /// <param name="lastItemInParentContainer">Indicates whether or not this list is the last child of the parent container.</param>
        protected override void OnListItemStart(XElement listItemElement, bool firstItemInParentContainer, bool lastItemInParentContainer)
        {
            base.OnListItemStart(listItemElement, firstItemInParentContainer, lastItemInParentContainer);

            // The base call runs first, so the list just entered is already on top of StartedLists
            // with its CurrentIndex for this item.
            var list = this.StartedLists.Peek();

            var element = new XElement("li");
            if (IsOrderedList(list.ListType))
            {
                // The explicit value keeps the number the document shows. For example, a list
                // whose CurrentIndex is 3 gives li value="3" no matter how many li elements came
                // before.
                element.Add(new XAttribute("value", list.CurrentIndex));
            }

            // The item is appended to the current list first and then becomes the container for
            // its own paragraphs and nested lists.
            this.blockElementContainers.Peek().Add(element);
            this.blockElementContainers.Push(element);
        }

        /// <summary>
        /// Invoked then a list start is reached.
        /// </summary>
        /// <param name="listElement">The html list element representing this list.</param>
        protected override void OnListStart(XElement listElement)
        {
            base.OnListStart(listElement);

            // The base call has already registered this list, so Peek returns it and not the
            // enclosing list.
            var list = this.StartedLists.Peek();

            XElement element;

            if (IsOrderedList(list.ListType))
            {
                element = new XElement("ol");
            }
            else
            {
                element = new XElement("ul");
            }

            // Box has no xhtml type of its own and falls back to square. Unknown types fall back
            // to disc.
            switch (list.ListType)
            {
                case XamlListType.Disc:
                    element.Add(new XAttribute("type", "disc"));
                    break;
                case XamlListType.Circle:
                    element.Add(new XAttribute("type", "circle"));
                    break;
                case XamlListType.Square:
                    element.Add(new XAttribute("type", "square"));
                    break;
                case XamlListType.Box:
                    element.Add(new XAttribute("type", "square"));
                    break;
                case XamlListType.LowerRoman:
                    element.Add(new XAttribute("type", "i"));
                    break;
                case XamlListType.UpperRoman:
                    element.Add(new XAttribute("type", "I"));
                    break;
                case XamlListType.LowerLatin:
                    element.Add(new XAttribute("type", "a"));
                    break;
                case XamlListType.UpperLatin:
                    element.Add(new XAttribute("type", "A"));
                    break;
                case XamlListType.Decimal:
                    element.Add(new XAttribute("type", "1"));
                    break;
                default:
                    element.Add(new XAttribute("type", "disc"));
                    break;
            }

            // Appended to the current container, then pushed so that its items are nested inside
            // it.
            this.blockElementContainers.Peek().Add(element);
            this.blockElementContainers.Push(element);
        }

        /// <summary>
        /// Invoked then paragraph has content.
        /// </summary>
        /// <param name="content">The plain text content of the paragraph.</param>
        /// <param name="firstItemInParentContainer">Indicates whether or not this paragraph is the first child of the parent container.</param>
        /// <param name="lastItemInParentContainer">Indicates whether or not this paragraph is the last child of the parent container.</param>
        /// <param name="nextIsParagraph">Indicates whether or not the next element is also a paragraph.</param>
        protected override void OnParagraphContent(string content, bool firstItemInParentContainer, bool lastItemInParentContainer, bool nextIsParagraph)
        {
            base.OnParagraphContent(content, firstItemInParentContainer, lastItemInParentContainer, nextIsParagraph);

            // The whole value is replaced, so only the last content call for a paragraph is kept.
            this.currentParagraph.Value = content;
        }

        /// <summary>
        /// Invoked then a paragraph end is reached.
        /// </summary>
        /// <param name="paragraphElement">The html element representing the paragraph.</param>
        /// <param name="firstItemInParentContainer">Indicates whether or not this paragraph is the first child of the parent container.</param>
        /// <param name="lastItemInParentContainer">Indicates whether or not this paragraph is the last child of the parent container.</param>
        /// <param name="nextIsParagraph">Indicates whether or not the next element is also a paragraph.</param>
        protected override void OnParagraphEnd(XElement paragraphElement, bool firstItemInParentContainer, bool lastItemInParentContainer, bool nextIsParagraph)
        {
            base.OnParagraphEnd(paragraphElement, firstItemInParentContainer, lastItemInParentContainer, nextIsParagraph);
            this.currentParagraph = null;
        }

        /// <summary>
        /// Invoked then a paragraph start is reached.
        /// </summary>
        /// <param name="paragraphElement">The html paragraph element representing this paragraph.</param>
        /// <param name="firstItemInParentContainer">Indicates whether or not this paragraph is the first child of the parent container.</param>
        /// <param name="lastItemInParentContainer">Indicates whether or not this paragraph is the last child of the parent container.</param>
        /// <param name="nextIsParagraph">Indicates whether or not the next element is also a paragraph.</param>
        protected override void OnParagraphStart(XElement paragraphElement, bool firstItemInParentContainer, bool lastItemInParentContainer, bool nextIsParagraph)
        {
            base.OnParagraphStart(paragraphElement, firstItemInParentContainer, lastItemInParentContainer, nextIsParagraph);

            this.currentParagraph = new XElement("p");
            // The paragraph is added to its container at start, so it keeps its place in document
            // order before its text is filled in.
            this.blockElementContainers.Peek().Add(this.currentParagraph);
        }

        /// <summary>
        /// Invoked then the root element start is reached.
        /// </summary>
        /// <param name="rootElement">The html root element representing this Xaml flow document.</param>
        protected override void OnRootStart(XElement rootElement)
        {
            base.OnRootStart(rootElement);

            // The div is the root of the result, and it is the only element left on the stack once
            // all lists are closed.
            var element = new XElement("div");
            this.root = element;
            this.blockElementContainers.Push(element);
        }

        /// <summary>
        /// Does the teardown after the reading process is complete by assigning the converted value to the ConvertedValue property and releasing temporary objects.
        /// </summary>
        protected override void Teardown()
        {
            base.Teardown();
            // The base teardown runs first, then the root is published as the result. The working
            // fields are cleared so the converter holds no references to the tree.
            this.ConvertedValue = this.root;

            this.blockElementContainers = null;
            this.currentParagraph = null;
            this.root = null;
        }
    }
}
