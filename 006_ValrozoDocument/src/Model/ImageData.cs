namespace Valrozo.Document.Model
{
    using System.Xml.Linq;
    using Valrozo.Infrastructure;

    /// <summary>
    /// Represents an image of a document.
    /// </summary>
    public partial class ImageData : BlockData, IDocumentVisitorVisitable
    {
        public string Source {
            get; set;
        }

        public string ThumbSource {
            get; set;
        }

        /// <summary>
        /// Copies the image data's properties to another image data.
        /// </summary>
        /// <param name="target">The image data to receive the properties.</param>
        private void OnCopyProperties(ImageData target)
        {
            target.Role = this.Role;
            // Unlike the other elements in this model, an image clone keeps the source's Id, so
            // the clone and the original share an id if both stay in one document.
            target.Id = this.Id;
            
            target.Source = this.Source;
            target.ThumbSource = this.ThumbSource;
        }

        /// <summary>
        /// Converts the image data and its properties and members to an xml element for serialization purposes.
        /// </summary>
        /// <param name="element">The target XElement.</param>
        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(this.Role, "role"));            
            element.Add(RepositoryHelpers.CreateXAttribute(this.Id, "id"));

            element.Add(RepositoryHelpers.CreateXAttribute(this.Source, "source"));
            // Source and ThumbSource are stored as attribute strings, and no image content is
            // written.
            element.Add(RepositoryHelpers.CreateXAttribute(this.ThumbSource, "thumbsource"));
        }

        /// <summary>
        /// Reads the properties for the image data from an xml element.
        /// </summary>
        /// <param name="element">The origin XElement.</param>
        private void OnReadXElement(XElement element)
        {
            this.Role = RepositoryHelpers.ReadAttributeAsString(element, "role");            
            this.Id = RepositoryHelpers.ReadAttributeAsString(element, "id");

            this.Source = RepositoryHelpers.ReadAttributeAsString(element, "source");
            this.ThumbSource = RepositoryHelpers.ReadAttributeAsString(element, "thumbsource");
        }
    }

    /// <summary>
    /// Public class ImageData partial.
    /// Represents an image of a document.
    /// </summary>
    public partial class ImageData
    {
        /// <summary>
        /// Gets or sets the parent object of this composed element.
        /// </summary>
        public DocumentBase Parent
        {
            // Parent is typed as DocumentBase, so an image can sit under any document element. The
            // cast fails only if the stored parent is not a DocumentBase.
            get { return (DocumentBase)this.parent; }
            set { if (value != this.Parent) this.SetParent(value); }
        }

        /// <summary>
        /// Accept a visitor. 
        /// <see cref="IDocumentVisitor.Visit(ImageData)"/> method preform visit operation.
        /// </summary>
        /// <param name="visitor">Visitor to accept</param>
        /// <returns>Action</returns>
        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Converts the image data and its properties and members to an xml element for serialization purposes.
        /// </summary>
        /// <returns>XElement representing the image</returns>
        public override XElement CreateXElement()
        {
            XElement xmlElement = new XElement(typeof(ImageData).Name);

            this.OnCreateXElement(xmlElement);

            return xmlElement;
        }

        /// <summary>
        /// Creates a deep copy of this image data instance.
        /// </summary>
        /// <returns>A deep copy.</returns>
        public override object DeepClone()
        {
            ImageData clonedObject = new ImageData();

            this.OnCopyProperties(clonedObject);

            return clonedObject;
        }

        /// <summary>
        /// Reads the image data and its properties and members from an xml element for serialization purposes.
        /// </summary>
        /// <param name="element">XElement from which to read</param>
        public override void ReadXElement(XElement element)
        {
            this.OnReadXElement(element);
        }
    }
}
