/*
 * Describes one table column as a leaf item holding role, id and width strings, with no children
 * of its own. It writes itself as a TableColumnDefinitionData element carrying those three
 * attributes and reads them back by the same names. Cloning copies the three values onto a new
 * instance.
 */
namespace Valrozo.Document.Model
{
    using System.Xml.Linq;
    using Valrozo.Infrastructure;

     public class TableColumnDefinitionData : TableDefinitionItemData, IDocumentVisitorVisitable
     {
        /// <summary>
        /// Held as raw attribute text; no unit or number is parsed.
        /// </summary>
        public string Width { get; set; }

        #region Worker methods

        private void OnCopyProperties(TableColumnDefinitionData target)
        {
            target.Role = this.Role;
            target.Id = this.Id;
            target.Width = this.Width;
        }

        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(this.Role, "role"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.Id, "id"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.Width, "width"));

        }

        private void OnReadXElement(XElement element)
        {
            this.Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
            this.id = RepositoryHelpers.ReadAttributeAsString(element, "id");
            this.Width = RepositoryHelpers.ReadAttributeAsString(element, "width");
        }

        #endregion

        /// <summary>
        /// The getter casts the stored parent to TableData and throws if the parent is another
        /// non-null type; assigning the current parent again does nothing.
        /// </summary>
        public TableData Parent
        {
            get { return (TableData)parent; }
            set { if (value != this.Parent) SetParent(value); }
        }

        #region IDocumentVisitorVisitable Members

        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }

        #endregion

        #region IXmlPersistableElement Members

        /// <summary>
        /// Only attributes are written, since this item has no child list to save.
        /// </summary>
        public override XElement CreateXElement()
        {
            XElement xmlElement = new XElement("TableColumnDefinitionData");
            this.OnCreateXElement(xmlElement);

            return xmlElement;
        }

        public override object DeepClone()
        {
            TableColumnDefinitionData target = new TableColumnDefinitionData();

            OnCopyProperties(target);

            return target;
        }

        public override void ReadXElement(XElement element)
        {
            this.OnReadXElement(element);
        }

        #endregion
    }
}
