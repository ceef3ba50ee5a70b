/*
 * Holds a number, title and subtitle and moves them between the in-memory model and XML.
 * CreateXElement writes an InfoData element with an id attribute and Number, Title and SubTitle
 * child elements, and ReadXElement reads those same four names back. DeepClone copies the same
 * four values into a new instance, leaving Parent unset. Accept hands the object to the InfoData
 * overload of Visit.
 */
using System.Xml.Linq;
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
    /// <summary>
    /// Сборка или первый лист
    /// </summary>
    public class InfoData : SectionContentData, IDocumentVisitorVisitable
    {
        public string Number { get; set; }

        public string SubTitle { get; set; }

        public string Title { get; set; }

        public SectionData Parent
        {
            // The explicit cast throws InvalidCastException when the stored parent is set but is
            // not a SectionData; an unset parent returns null.
            get { return (SectionData) parent; }
            set
            {
                // SetParent runs only when the new value differs from the current one, so
                // assigning the same section again does nothing.
                if (value != Parent) SetParent(value);
            }
        }

        
        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override XElement CreateXElement()
        {
            var e = new XElement("InfoData");
            OnCreateXElement(e);
            return e;
        }

        public override object DeepClone()
        {
            var target = new InfoData();
            OnCopyProperties(target);
            return target;
        }

        private void OnCopyProperties(InfoData target)
        {
            target.Id = Id;
            target.Number = Number;
            target.Title = Title;
            target.SubTitle = SubTitle;
        }

        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(Id, "id"));
            element.Add(RepositoryHelpers.CreateXElement(Number, "Number"));
            element.Add(RepositoryHelpers.CreateXElement(Title, "Title"));
            element.Add(RepositoryHelpers.CreateXElement(SubTitle, "SubTitle"));
        }

        private void OnReadXElement(XElement element)
        {
            Id = RepositoryHelpers.ReadAttributeAsString(element, "id");
            Number = RepositoryHelpers.ReadElementAsString(element, "Number");
            Title = RepositoryHelpers.ReadElementAsString(element, "Title");
            SubTitle = RepositoryHelpers.ReadElementAsString(element, "SubTitle");
        }

        public override void ReadXElement(XElement element)
        {
            OnReadXElement(element);
        }
    }
}
