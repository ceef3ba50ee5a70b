/*
 * Models a paragraph in the document tree as an ordered list of inline children, with list
 * operations, XML round-tripping and deep cloning on top of the BlockData base. Every add path
 * goes through Insert into the base InternalInsert, and the indexer setter combines InternalInsert
 * and InternalRemove with its own Replace notification. Four classification properties test
 * whether any RunData child carries a given highlight color string, and IsHeader matches the
 * concatenated run text against a heading pattern. CreateXElement writes the role and id
 * attributes followed by each child's element, and ReadXElement reads them back, mapping child
 * element names to inline types through a fixed factory table.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Valrozo.Infrastructure;
using System.Collections;

namespace Valrozo.Document.Model
{
    /// <summary>
    /// Mecid文档书段落
    /// </summary>
    public class ParaData : BlockData, IList<InlineData>, INotifyCollectionChanged 
    {
        /// <summary>
        /// Highlight color strings are compared by exact, case-sensitive string equality against
        /// each run's HighlighColor, so a run whose value differs only in letter case or formatting
        /// does not match.
        /// </summary>
        private const string BridgeHeadItemColor = "ffc0c0c0";
        private const string CitationItemColor = "ff808000";
        private const string FootnotColor = "ff800080";
        private const string ListItemColor = "ff00ff00";
        /// <summary>
        /// True when at least one RunData child has the BridgeHeadItemColor highlight; the other
        /// runs in the paragraph do not affect the result.
        /// </summary>
        public bool IsBridgeHead
        {
            get
            {
                return this.MatchHighlightColor(BridgeHeadItemColor);
            }
        }

        public bool IsCitation
        {
            get
            {
                return this.MatchHighlightColor(CitationItemColor);
            }
        }

        public bool IsFootnote
        {
            get
            {
                return this.MatchHighlightColor(FootnotColor);
            }
        }
        /// <summary>
        /// Tests only the combined run text, so text held in non-RunData children is ignored.
        /// Because the pattern is Multiline, a match on any single line of that text is enough; for
        /// example "§ 12 Scope" matches with Number "12" and Title "Scope", while the same text
        /// without the leading § does not.
        /// </summary>
        public bool IsHeader
        {
            get
            {
                return !string.IsNullOrEmpty(this.Text) && CommentHeadingRegex.IsMatch(this.Text);
            }
        }
        public bool IsListItem
        {
            get
            {
                return this.MatchHighlightColor(ListItemColor);
            }
        }
        public IMetaData MetaData { get; set; }
        /// <summary>
        /// Concatenates, in child order, the Text of each child that is a RunData or derives from
        /// it; other inline kinds add nothing, and a paragraph with no runs yields an empty string.
        /// The string is rebuilt on every read, so each call is a full pass over the children.
        /// </summary>
        public string Text
        {
            get
            {
                string text = string.Empty;
                if (this.Children == null)
                {
                    return text;
                }
                foreach (var item in this.Children)
                {
                    if (item is RunData)
                    {
                        text += (item as RunData).Text;
                    }
                }
                return text;
            }
        }
        /// <summary>
        /// The named groups Number (digits and spaces) and Title (word characters, spaces and the
        /// listed punctuation) must together fill a line after the leading § marker and its spaces;
        /// IsHeader calls only IsMatch, so the groups are not read here.
        /// </summary>
        private static Regex CommentHeadingRegex = new Regex(@"^§ *(?<Number>[\d ]+) +(?<Title>[\w ,-/‘’?-–'']+)$", RegexOptions.Multiline);
        /// <summary>
        /// Rejects an empty color argument before looking at the children. With no children it
        /// returns false; otherwise it returns true as soon as one RunData child's HighlighColor
        /// equals the argument.
        /// </summary>
        private bool MatchHighlightColor(string color)
        {
            if (string.IsNullOrEmpty(color))
            {
                throw new ArgumentException("color is null or empty.", "color");
            }
            if (this.Children == null)
            {
                return false;
            }
            else
            {
                return this.Children.OfType<RunData>().Any(i => i.HighlighColor == color);
            }
        }
        /// <summary>
        /// Copies the paragraph-level properties onto a clone. MetaData goes through its own Clone
        /// when present, and a null MetaData stays null.
        /// </summary>
        private void OnCopyProperties(ParaData target)
        {
            target.Role = this.Role;
            target.Id = this.Id;
            target.MetaData = this.MetaData == null ? null : this.MetaData.Clone();
        }
        /// <summary>
        /// CreateXAttribute returns null for a null or empty string, and XElement.Add skips null
        /// content, so an empty Role or Id produces no attribute at all.
        /// </summary>
        private void OnCreateXElement(XElement element)
        {
            element.Add(this.Role.CreateXAttribute("role"));
            element.Add(this.Id.CreateXAttribute("id"));
        }
        /// <summary>
        /// A missing attribute reads back as null, so a paragraph saved with an empty Role or Id
        /// loads with null in that property.
        /// </summary>
        private void OnReadXElement(XElement element)
        {
            this.Role = element.ReadAttributeAsString("role");
            this.Id = element.ReadAttributeAsString("id");
        }
        /// <summary>
        /// Maps element names to factories for the six inline kinds that ReadXElement accepts. A
        /// child element with any other name is skipped during loading, so an inline type must be
        /// listed here to be read back.
        /// </summary>
        private void OnSpecifyChildElements(List<ChildElementDefinition<InlineData>> childs)
        {
            childs.Add(new ChildElementDefinition<InlineData>("RunData", () => new RunData()));
            childs.Add(new ChildElementDefinition<InlineData>("HyperlinkData", () => new HyperlinkData()));
            childs.Add(new ChildElementDefinition<InlineData>("FootnoteReferenceData", () => new FootnoteReferenceData()));
            childs.Add(new ChildElementDefinition<InlineData>("SuperscriptData", () => new SuperscriptData()));
            childs.Add(new ChildElementDefinition<InlineData>("SubscriptData", () => new SubscriptData()));
            childs.Add(new ChildElementDefinition<InlineData>("EmphasisData", () => new EmphasisData()));
        }  


#region IList
        /// <summary>
        /// Passes a null array, which AddRange treats as nothing to add, so the paragraph starts
        /// with no children.
        /// </summary>
        public ParaData()
            : this(null)
        {
        }
        public ParaData(params InlineData[] items)
        {
            this.AddRange(items);
        }
        /// <summary>
        /// 获取子节点枚举器。
        /// </summary>
        public IEnumerable<InlineData> Children
        {
            // Lazily yields each stored child cast with as, so an entry that is not an InlineData
            // comes out as null. When there is no child list it yields an empty sequence rather
            // than null.
            get
            {
                if (this.children != null)
                {
                    foreach (var item in this.children)
                    {
                        yield return item as InlineData;
                    }
                }
            }
        }
        public DocumentBase Parent
        {
            get
            {
                return this.parent as DocumentBase;
            }
            // Calls SetParent only when the new parent differs from the current one, so assigning
            // the same parent again does nothing.
            set
            {
                if (value != this.Parent)
                {
                    SetParent(value);
                }
            }
        }
        public InlineData this[int index]
        {
            get
            {
                if ((index < 0) || (index >= this.Count))
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                return this.children[index] as InlineData;
            }
            // Checks the index against Count, inserts the new item at that position (shifting the
            // old one to index + 1), then removes the old one by reference. Both calls pass false,
            // and one Replace event and one Children property change are raised afterwards. For
            // example, replacing index 1 of [a, b, c] with x passes through [a, x, b, c] and ends
            // as [a, x, c].
            set
            {
                if ((index < 0) || (index >= this.Count))
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                InlineData old = this.children[index] as InlineData;

                this.InternalInsert(index, value, false);
                this.InternalRemove(old, false);
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old));
                this.NotifyPropertyChanged("Children");
            }
        }
        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }
        /// <summary>
        /// 将一个新对象添加到当前节点的末尾。
        /// </summary>
        /// <param name="item">待添加的空间对象。</param>
        public void Add(InlineData item)
        {
            // Appends by inserting at Count, so adding follows the same InternalInsert path, with
            // the true flag, as Insert.
            this.Insert(this.Count, item);
        }
        /// <summary>
        /// 向当前节点添加指定对象。
        /// </summary>
        /// <param name="items">待添加的对象集合。</param>
        public void AddRange(params InlineData[] items)
        {
            // A null array, as passed by the parameterless constructor, adds nothing. Otherwise
            // the items are added one by one in array order.
            if (items == null)
            {
                return;
            }
            Array.ForEach(items, this.Add);
        }
        /// <summary>
        /// 获取子节点的类型枚举。
        /// </summary>
        /// <typeparam name="T">子节点的类型。</typeparam>
        /// <returns>子节点的类型枚举。</returns>
        public IEnumerable<T> ChildrenByType<T>() where T : InlineData
        {
            // Filters with as T, so items of type T or any subtype are yielded in stored order and
            // all others are skipped. Nothing is yielded when there is no child list.
            if (this.children != null)
            {
                foreach (var item in this.children)
                {
                    T result = item as T;
                    if (result != null)
                    {
                        yield return result;
                    }
                }
            }
        }
        /// <summary>
        /// 确定某个控件是否在当前集合中。
        /// </summary>
        /// <param name="child">要查找的控件。</param>
        /// <returns>如果在集合中找到该控件，则为 true；否则为 false。</returns>
        public bool Contains(InlineData child)
        {
            return base.Contains(child);
        }
        /// <summary>
        /// 将集合的控件元素复制到指定的数组中，从数组的指定索引位置开始复制。
        /// </summary>
        /// <param name="array">集合中的控件元素将复制到的数组。</param>
        /// <param name="arrayIndex">数组中的从零开始的索引位置，要在该位置开始复制。</param>
        public void CopyTo(InlineData[] array, int arrayIndex)
        {
            // When there is no child list, the array is left untouched.
            if (this.children != null)
            {
                this.children.CopyTo(array, arrayIndex);
            }
        }
        /// <summary>
        /// 创建XML元素。
        /// </summary>
        /// <returns>创建的XML元素。</returns>
        public override XElement CreateXElement()
        {
            // Attributes are added to the ParaData element first. Each child's element is then
            // appended in child order, so the XML order matches the list order.
            XElement xmlElement = new XElement("ParaData");
            this.OnCreateXElement(xmlElement);
            if (this.HasChildren)
            {
                this.children.ForEach(delegate(CompositeBase item)
                {
                    xmlElement.Add(item.CreateXElement());
                });
            }
            return xmlElement;
        }
        /// <summary>
        /// 深克隆当前对象。
        /// </summary>
        /// <returns>克隆后的当前对象。</returns>
        public override object DeepClone()
        {
            // Children are deep-cloned one by one and added through Add before the paragraph
            // properties are copied. Parent is not assigned here.
            ParaData instance = new ParaData();
            if (this.children != null)
            {
                foreach (var item in this.Children)
                {
                    instance.Add(item.DeepClone() as InlineData);
                }
            }
            this.OnCopyProperties(instance);
            return instance;
        }
        /// <summary>
        /// 返回可用于循环访问子节点的枚举数。
        /// </summary>
        /// <returns>子节点的枚举数。</returns>
        public IEnumerator<InlineData> GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }
        /// <summary>
        /// 确定某个控件在当前集合中的索引。
        /// </summary>
        /// <param name="item">要查找的控件。</param>
        /// <returns>某个控件在当前集合中的索引（如果找到）；否则，为 -1。</returns>
        public int IndexOf(InlineData item)
        {
            return base.IndexOf(item);
        }
        /// <summary>
        /// 将一个控件插入到当前集合中的指定索引位置。
        /// </summary>
        /// <param name="index">应插入某一控件的从零开始的索引。</param>
        /// <param name="item">要插入的控件。</param>
        public void Insert(int index, InlineData item)
        {
            this.InternalInsert(index, item, true);
        }
        /// <summary>
        /// 从当前集合中移除第一个匹配控件。
        /// </summary>
        /// <param name="child">要移除的控件。</param>
        /// <returns>如果成功移除该控件，则为 true；否则为 false。如果没有在原始集合中找到该控件，该方法也会返回 false。</returns>
        public bool Remove(InlineData child)
        {
            return base.Remove(child);
        }
        /// <summary>
        /// 读取XML元素。
        /// </summary>
        /// <param name="element">待读取的XML元素。</param>
        public override void ReadXElement(XElement element)
        {
            // Attributes are read before children. Each child element is matched by name against
            // the factory table; the first match creates the instance, lets it read its own
            // element, and appends it. Existing children are kept, so reading into a paragraph
            // that already has children appends after them.
            this.OnReadXElement(element);

            var childs = new List<ChildElementDefinition<InlineData>>();
            this.OnSpecifyChildElements(childs);

            InlineData child;
            foreach (var xElement in element.Elements())
            {
                foreach (var child2 in childs)
                {
                    if (xElement.Name == child2.Name)
                    {
                        child = child2.Create();
                        child.ReadXElement(xElement);
                        this.Add(child);
                        break;
                    }
                }
            }
        }
#endregion

    }   
}
