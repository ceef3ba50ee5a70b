// Stand-in for the node tree of the Aspose.Words document engine (Node, CompositeNode, NodeType,
// NodeCollection): a plain in-memory tree of the nodes the report code walks and edits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words
{
    public enum NodeType
    {
        Document,
        Section,
        Body,
        Paragraph,
        Run,
        Table,
        Row,
        Cell,
        FieldStart,
        FieldSeparator,
        FieldEnd,
        Shape
    }

    /// <summary>
    /// A node of the document tree. Siblings are found through the parent's child list.
    /// </summary>
    public abstract class Node
    {
        private readonly Document document;

        internal Node(Document document)
        {
            this.document = document;
        }

        /// <summary>The document the node belongs to; a document belongs to itself.</summary>
        public Document Document
        {
            get { return document ?? this as Document; }
        }

        public abstract NodeType NodeType { get; }

        public CompositeNode ParentNode { get; internal set; }

        public Node NextSibling
        {
            get { return ParentNode == null ? null : ParentNode.ChildAt(ParentNode.Children.IndexOf(this) + 1); }
        }

        public Node PreviousSibling
        {
            get { return ParentNode == null ? null : ParentNode.ChildAt(ParentNode.Children.IndexOf(this) - 1); }
        }

        public CompositeNode GetAncestor(NodeType ancestorType)
        {
            CompositeNode ancestor = ParentNode;
            while (ancestor != null && ancestor.NodeType != ancestorType)
            {
                ancestor = ancestor.ParentNode;
            }

            return ancestor;
        }

        public CompositeNode GetAncestor(Type ancestorType)
        {
            CompositeNode ancestor = ParentNode;
            while (ancestor != null && !ancestorType.IsInstanceOfType(ancestor))
            {
                ancestor = ancestor.ParentNode;
            }

            return ancestor;
        }

        public void Remove()
        {
            if (ParentNode != null)
            {
                ParentNode.Children.Remove(this);
                ParentNode = null;
            }
        }
    }

    /// <summary>
    /// A node holding child nodes: document, section, body, paragraph, table, row, cell, shape.
    /// </summary>
    public abstract class CompositeNode : Node
    {
        internal readonly List<Node> Children = new List<Node>();

        internal CompositeNode(Document document)
            : base(document)
        {
        }

        public NodeCollection ChildNodes
        {
            get { return new NodeCollection(this, null, false); }
        }

        public int Count
        {
            get { return Children.Count; }
        }

        public Node FirstChild
        {
            get { return ChildAt(0); }
        }

        public Node LastChild
        {
            get { return ChildAt(Children.Count - 1); }
        }

        public bool HasChildNodes
        {
            get { return Children.Count > 0; }
        }

        /// <summary>
        /// The node of the given type at the index among those nodes, or null past the end.
        /// </summary>
        public Node GetChild(NodeType nodeType, int index, bool isDeep)
        {
            var nodes = new NodeCollection(this, nodeType, isDeep).ToArray();
            return index >= 0 && index < nodes.Length ? nodes[index] : null;
        }

        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            return new NodeCollection(this, nodeType, isDeep);
        }

        public Node AppendChild(Node newChild)
        {
            return InsertBefore(newChild, null);
        }

        /// <summary>
        /// Inserts the node before the reference child, or at the end when the reference is null.
        /// A node that has a parent is taken out of it first.
        /// </summary>
        public Node InsertBefore(Node newChild, Node refChild)
        {
            newChild.Remove();
            int index = refChild == null ? Children.Count : Children.IndexOf(refChild);
            if (index < 0)
            {
                throw new ArgumentException("The reference node is not a child of this node.");
            }

            Children.Insert(index, newChild);
            newChild.ParentNode = this;
            return newChild;
        }

        public Node InsertAfter(Node newChild, Node refChild)
        {
            return InsertBefore(newChild, refChild == null ? FirstChild : refChild.NextSibling);
        }

        internal Node ChildAt(int index)
        {
            return index >= 0 && index < Children.Count ? Children[index] : null;
        }

        internal IEnumerable<Node> Descendants()
        {
            foreach (Node child in Children.ToArray())
            {
                yield return child;
                var composite = child as CompositeNode;
                if (composite != null)
                {
                    foreach (Node descendant in composite.Descendants())
                    {
                        yield return descendant;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A live view of the child nodes (or all descendants) of one type; each enumeration reads the
    /// tree as it is then.
    /// </summary>
    public class NodeCollection : IEnumerable
    {
        private readonly CompositeNode container;
        private readonly NodeType? nodeType;
        private readonly bool isDeep;

        internal NodeCollection(CompositeNode container, NodeType? nodeType, bool isDeep)
        {
            this.container = container;
            this.nodeType = nodeType;
            this.isDeep = isDeep;
        }

        public int Count
        {
            get { return ToArray().Length; }
        }

        public Node this[int index]
        {
            get { return ToArray()[index]; }
        }

        public void Add(Node node)
        {
            container.AppendChild(node);
        }

        public Node[] ToArray()
        {
            IEnumerable<Node> nodes = isDeep ? container.Descendants() : container.Children;
            return nodes.Where(node => nodeType == null || node.NodeType == nodeType).ToArray();
        }

        public IEnumerator GetEnumerator()
        {
            return ToArray().GetEnumerator();
        }
    }
}
