namespace Valrozo.Document.Links.Model
{
    using System.Xml.Linq;

    using Valrozo.Infrastructure;

    /// <summary>
    /// A leaf node that holds two endpoint names and a relation type. Links have no children of
    /// their own.
    /// </summary>
    public class Link : LinksCompositeBase, ILinksVisitorVisitable
    {
        #region Properties
        public string EndPoint1 { get; set; }
        public string EndPoint2 { get; set; }
        public string Relation { get; set; }
        #endregion

        #region Private Members

        private void OnCopyProperties(Link target)
        {
            target.EndPoint1 = this.EndPoint1;
            target.EndPoint2 = this.EndPoint2;
            target.Relation = this.Relation;
        }

        private void OnCreateXElement(XElement element)
        {
            // The attribute names end1, end2 and rel form the XML contract with OnReadXElement, so
            // both methods must change together.
            element.Add(RepositoryHelpers.CreateXAttribute(this.EndPoint1, "end1"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.EndPoint2, "end2"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.Relation, "rel"));
        }

        private void OnReadXElement(XElement element)
        {
            // The values are read back by the same attribute names that OnCreateXElement writes.
            this.EndPoint1 = RepositoryHelpers.ReadAttributeAsString(element, "end1");
            this.EndPoint2 = RepositoryHelpers.ReadAttributeAsString(element, "end2");
            this.Relation = RepositoryHelpers.ReadAttributeAsString(element, "rel");
        }

        #endregion
        #region Properties

        /// <summary>
        /// The parent of this node
        /// <para>If this instance does not have a parent, or is yet to be assigned 
        /// to a parent, then the return value is null.</para>
        /// <para>If you want to remove this from its parent, set it's parent to null</para>
        /// <para>If you want to move it from one parent to another, just assign it to the new parent</para>
        /// </summary>
        public DocumentLinks Parent
        {
            get
            {
                return (DocumentLinks)this.parent;
            }
            set
            {
                // Assigning the current parent again does nothing, so SetParent only runs on a
                // real change.
                if (value != this.Parent)
                {
                    this.SetParent(value);
                }
            }
        }

        #endregion

        public override LinksVisitorAction Accept(ILinksVisitor visitor)
        {
            return visitor.Visit(this);
        }
        /// <summary>
        /// Should creates a new XML element instance holding all the data for this instance.
        /// </summary>
        /// <returns>XML element instance holding all the data for this instance.</returns>
        public override XElement CreateXElement()
        {
            var element = new XElement("Link");
            this.OnCreateXElement(element);
            return element;
        }

        /// <summary>
        /// Should create a deep clone of this instance.
        /// </summary>
        /// <returns>Deep clone of this instance.</returns>
        public override object DeepClone()
        {
            // The clone copies only the three string properties. It has no parent until it is
            // added to a composite.
            var newinstance = new Link();
            this.OnCopyProperties(newinstance);
            return newinstance;
        }

        /// <summary>
        /// Should re-initialize instance with the data from a XML element.
        /// </summary>
        /// <param name="element">The element to read from.</param>
        public override void ReadXElement(XElement element)
        {
            this.OnReadXElement(element);
        }

    }
}
