/*
 * Models a subscript text run inside a paragraph. It serializes as a SubscriptData element with a
 * role attribute and the text as its content, and reads the same two values back. DeepClone also
 * carries HighlighColor and MetaData, which the XML does not hold.
 */
using Valrozo.Document.Model;
using Valrozo.Infrastructure;
using System.Xml.Linq;

namespace Valrozo.Document.Model
{
    /// <summary>
    /// Represents subscript
    /// </summary>
    public class SubscriptData : RunData, IDocumentVisitorVisitable
    {
        #region Partial Methods

        /// <summary>
        /// Called by DeepClone to copy every run property onto the new instance.
        /// </summary>
        private void OnCopyProperties(SubscriptData target)
        {
            target.Text = this.Text;
            target.HighlighColor = this.HighlighColor;
            target.Role = this.Role;
            // The metadata is cloned, so the copy does not share that object with the source, and
            // a null value stays null.
            target.MetaData = (this.MetaData == null) ? null : this.MetaData.Clone();
        }

        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(this.Role, "role"));
            // A null Text is written as empty element content; the role attribute added above
            // stays in place.
            element.Value = this.Text ?? string.Empty;
        }

        /// <summary>
        /// Restores the two values written by OnCreateXElement.
        /// </summary>
        private void OnReadXElement(XElement element)
        {
            this.Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
            this.Text = RepositoryHelpers.ReadValueAsString(element);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed as ParaData, so the getter throws InvalidCastException if the stored parent is
        /// another, non-null type; the setter skips SetParent when the parent is unchanged.
        /// </summary>
        new public ParaData Parent
        {
            get { return (ParaData)base.parent; }

            set
            {
                if (value != this.Parent)
                {
                    this.SetParent(value);
                }
            }
        }

        #endregion

        #region IDocumentBase

        /// <summary>
        /// Creates the XElement
        /// </summary>
        /// <returns></returns>
        public override XElement CreateXElement()
        {
            var xmlElement = new XElement("SubscriptData");

            this.OnCreateXElement(xmlElement);

            return xmlElement;
        }

        public override object DeepClone()
        {
            var target = new SubscriptData();

            this.OnCopyProperties(target);

            return target;
        }

        public override void ReadXElement(XElement element)
        {
            this.OnReadXElement(element);
        }

        #endregion

        #region IDocumentVisitorVisitable Members

        /// <summary>
        /// Represents callback for IDocumentVisitor instances 
        /// </summary>
        /// <param name="visitor">A visitor to callback</param>
        /// <returns>Visitor's next step action</returns>
        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            // The static type of this selects the subscript overload of Visit.
            return visitor.Visit(this);
        }

        #endregion
    }
}
