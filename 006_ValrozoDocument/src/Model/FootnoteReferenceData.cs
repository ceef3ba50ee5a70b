namespace Valrozo.Document.Model
{
    using System.Xml.Linq;
    using Valrozo.Infrastructure;

    /// <summary>
    /// Represents a footnote reference data of a document.
    /// </summary>
    public partial class FootnoteReferenceData : RunData, IDocumentVisitorVisitable
    {
        /// <summary>
        /// Finds the footnote whose Number, wrapped in brackets, equals this reference's Text
        /// exactly. For example, Text "[3]" matches Number "3". The search goes outward through the
        /// ancestor sections and returns the first match, or null if Text is empty or nothing
        /// matches.
        /// </summary>
        public FootnoteContentData FindTarget()
        {
            if (!string.IsNullOrEmpty(this.Text))
            {
                foreach (SectionData section in this.AnchestorsByType<SectionData>())
                {
                    foreach (FootnoteContentData footnote in section.DescendantsByType<FootnoteContentData>())
                    {
                        // This is a case-sensitive exact comparison, so "[ 3]" or "3" does not
                        // match.
                        if (string.Format("[{0}]", footnote.Number) == this.Text)
                        {
                            return footnote;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the footnote reference data's properties to another footnote reference data.
        /// </summary>
        /// <param name="target">The footnote reference data to receive the properties.</param>
        private void OnCopyProperties(FootnoteReferenceData target)
        {
            target.Text = this.Text;
            target.Role = this.Role;
        }

        /// <summary>
        /// Converts the footnote reference data and its properties and members to an xml element for serialization purposes.
        /// </summary>
        /// <param name="element">The target XElement.</param>
        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(this.Role, "role"));

            // linkend is worked out again at each save from the current tree, not stored. A
            // reference that is not attached to a section, or whose footnote is not found, is
            // written without linkend.
            FootnoteContentData data = this.FindTarget();

            if (data != null)
            {
                element.Add(RepositoryHelpers.CreateXAttribute(data.Id, "linkend"));
            }
            
            // The text is written as the element value, and OnReadXElement reads it back as the
            // value. linkend is not read back, because FindTarget recomputes it.
            element.Value = this.Text ?? string.Empty;
        }

        /// <summary>
        /// Reads the properties for the footnote reference data from an xml element.
        /// </summary>
        /// <param name="element">The origin XElement.</param>
        private void OnReadXElement(XElement element)
        {
            this.Text = RepositoryHelpers.ReadValueAsString(element);
            this.Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
        }
    }

    /// <summary>
    /// Public class FootnoteReferenceData partial.
    /// Represents a footnote reference data of a document.
    /// </summary>
    public partial class FootnoteReferenceData
    {
        /// <summary>
        /// Gets or sets the parent object of this composed element.
        /// </summary>
        public ParaData Parent
        {
            get { return (ParaData)this.parent; }
            set { if (value != this.Parent) this.SetParent(value); }
        }

        /// <summary>
        /// Accept a visitor. 
        /// <see cref="IDocumentVisitor.Visit(FootnoteReferenceData)"/> method preform visit operation.
        /// </summary>
        /// <param name="visitor">Visitor to accept</param>
        /// <returns>Action</returns>
        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Converts the source and its properties and members to an xml element for serialization purposes.
        /// </summary>
        /// <returns>XElement representing the footnote reference</returns>
        public override XElement CreateXElement()
        {
            XElement xmlElement = new XElement(typeof(FootnoteReferenceData).Name);

            this.OnCreateXElement(xmlElement);

            return xmlElement;
        }

        /// <summary>
        /// Create a deep copy of this footnote reference instance.
        /// </summary>
        /// <returns>A deep copy.</returns>
        public override object DeepClone()
        {
            // Only Text and Role are copied. The clone has no parent, so FindTarget returns null
            // until the clone is placed in a tree.
            FootnoteReferenceData clonedObject = new FootnoteReferenceData();

            this.OnCopyProperties(clonedObject);

            return clonedObject;
        }

        /// <summary>
        /// Reads the source and its properties and members from an xml element for serialization purposes.
        /// </summary>
        /// <param name="element">Element from which to read</param>
        public override void ReadXElement(XElement element)
        {
            this.OnReadXElement(element);
        }
    }
}
