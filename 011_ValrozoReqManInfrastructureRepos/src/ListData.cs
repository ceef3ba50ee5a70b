/*
 * Plain list block: ListData holds ListItemData entries and renders a List element whose children
 * come from each item's ToXamlElement, with an optional MarkerStyle attribute.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using System.Xml.Linq;

    using Valrozo.Serialization.Xml;

    public class ListData : BlockItemData
    {
        /// <summary>
        /// The cast selects the two-argument constructor and passes a null array, which becomes an
        /// empty Items collection.
        /// </summary>
        public ListData()
            : this(null, (ListItemData[])null)
        {
        }

        public ListData(params ListItemData[] items)
            : this(null, items)
        {
        }

        public ListData(string markerStyle, params ListItemData[] items)
        {
            MarkerStyle = markerStyle;

            Items = items != null ? new Collection<ListItemData>(items.ToList()) : new Collection<ListItemData>();
        }

        public Collection<ListItemData> Items { get; private set; }

        public string MarkerStyle { get; set; }

        public override XElement ToXamlElement()
        {
            // XElement skips null content, so a null or empty MarkerStyle writes no attribute;
            // with no items the result is an empty List element rather than an error.
            var markerStyle = !string.IsNullOrEmpty(MarkerStyle) ? new XAttribute("MarkerStyle", MarkerStyle) : null;

            return new XElement("List", new object[] { markerStyle, Items.Select(x => x.ToXamlElement()) });
        }
    }
}
