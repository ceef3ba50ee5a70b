namespace Valrozo.Document.Model
{
    using System.Xml.Linq;
    using Valrozo.Infrastructure;

    /// <summary>
    /// Represents a hyperlink target data of a document.
    /// </summary>
    public partial class HyperlinkTargetData : DocumentBase, IDocumentVisitorVisitable
    {
        /// <summary>
        /// Description and Target are plain strings, written as attributes and copied as they are.
        /// Neither is checked when set.
        /// </summary>
        public string Description {
            get; set;
        }

        public string Target {
            get; set;
        }

        /// <summary>
        /// Copies the hyperlink target data's properties to another hyperlink target data.
        /// </summary>
        /// <param name="target">The hyperlink target data to receive the properties.</param>
        private void OnCopyProperties(HyperlinkTargetData target)
        {
            target.Description = this.Description;
            target.Target = this.Target;
            // Id is not copied, so a cloned target keeps the default id.
            target.Role = this.Role;   
        }

        /// <summary>
        /// Converts the hyperlink target data and its properties and members to an xml element for serialization purposes.
        /// </summary>
        /// <param name="element">The target XElement.</param>
        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(this.Role, "role"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.Description, "description"));
            // Id is neither written nor read for targets, so it does not survive a save and load.
            element.Add(RepositoryHelpers.CreateXAttribute(this.Target, "target"));
        }

        /// <summary>
        /// Reads the properties for the hyperlink target data from an xml element.
        /// </summary>
        /// <param name="element">The origin XElement.</param>
        private void OnReadXElement(XElement element)
        {
            this.Description = RepositoryHelpers.ReadAttributeAsString(element, "description");
            this.Target = RepositoryHelpers.ReadAttributeAsString(element, "target");
            this.Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
        }
    }

    /// <summary>
    /// Public class HyperlinkTargetData partial.
    /// Represents a hyperlink target data of a document.
    /// </summary>
    public partial class HyperlinkTargetData
    {   
        /// <summary>
        /// Gets or sets the parent object of this composed element.
        /// </summary>
        public HyperlinkData Parent
        {
            get { return (HyperlinkData)this.parent; }
            set { if (value != this.Parent) this.SetParent(value); }
        }

        /// <summary>
        /// Accept a visitor. 
        /// <see cref="IDocumentVisitor.Visit(HyperlinkTargetData)"/> method preform visit operation.
        /// </summary>
        /// <param name="visitor">Visitor to accept</param>
        /// <returns>Action</returns>
        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Converts the hyperlink target data and its properties and members to an xml element for serialization purposes.
        /// </summary>
        /// <returns>XElement representing the source</returns>
        public override XElement CreateXElement()
        {
            XElement xmlElement = new XElement(typeof(HyperlinkTargetData).Name);

            this.OnCreateXElement(xmlElement);

            return xmlElement;
        }

        /// <summary>
        /// Creates a deep copy of this hyperlink target data instance.
        /// </summary>
        /// <returns>A deep copy.</returns>
        public override object DeepClone()
        {
            // The clone has no parent until it is added to a HyperlinkData.
            HyperlinkTargetData clonedObject = new HyperlinkTargetData();

            this.OnCopyProperties(clonedObject);

            return clonedObject;
        }

        /// <summary>
        /// Reads the hyperlink target data and its properties and members from an xml element for serialization purposes.
        /// </summary>
        /// <param name="element">XElement from which to read</param>
        public override void ReadXElement(XElement element)
        {
            this.OnReadXElement(element);
        }
    }
}
