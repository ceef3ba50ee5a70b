/*
 * A list entry of plain block items, rendered as a ListItem element holding each block's XAML in
 * order, so an empty Content gives an empty ListItem.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System.Collections.ObjectModel;
    using System.Linq;

    using System.Xml.Linq;

    using Valrozo.Serialization.Xml;

    public class ListItemData
    {
        /// <summary>
        /// The null literal binds as the array itself, giving an empty Content.
        /// </summary>
        public ListItemData()
            : this(null)
        {
        }

        public ListItemData(params BlockItemData[] items)
        {
            Content = items != null ? new Collection<BlockItemData>(items.ToList()) : new Collection<BlockItemData>();
        }

        public Collection<BlockItemData> Content { get; private set; }

        public XElement ToXamlElement()
        {
            return new XElement("ListItem", Content.Select(x => x.ToXamlElement()));
        }
    }
}
