/*
 * Numbered or bulleted list extract that takes part in the assessment tree and renders to XAML per
 * language. Each ListExtractItemData renders its own ListItem for the chosen language, and this
 * class wraps them in a List element, either all together or one item at a time with a StartIndex
 * that keeps the full list's numbering. Children exposes the items and OnlyProcessChildren is
 * true.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using System.Xml.Linq;

    using Valrozo.Serialization.Xml;
    using Valrozo.ReqMan.Model;

    public class ListExtractData : ExtractData, IAssessmentTreeItem
    {
        /// <summary>
        /// The casts pass a null array, which becomes an empty Items collection; Id and MarkerStyle
        /// stay null.
        /// </summary>
        public ListExtractData()
            : this(null, null, (ListExtractItemData[])null)
        {
        }

        public ListExtractData(string markerStyle, params ListExtractItemData[] items)
            : this(null, markerStyle, items)
        {
        }

        public ListExtractData(params ListExtractItemData[] items)
            : this(null, null, items)
        {
        }

        public ListExtractData(string id, string markerStyle, params ListExtractItemData[] items)
        {
            Id = id;

            MarkerStyle = markerStyle;

            Items = items != null ? new Collection<ListExtractItemData>(items.ToList()) : new Collection<ListExtractItemData>();
        }

        public Collection<ListExtractItemData> Items { get; private set; }

        public string MarkerStyle { get; set; }

        public int Start { get; set; }

        IEnumerable<IAssessmentTreeItem> IAssessmentTreeItem.Children
        {
            // Every item is returned, including Informative ones; SectionData, by contrast,
            // filters skipped children out.
            get { return Items; }
        }

        bool IAssessmentTreeItem.OnlyProcessChildren
        {
            get { return true; }
        }

        RequirementType IAssessmentTreeItem.RequirementType
        {
            get { return RequirementType.Extract; }
        }

        bool IAssessmentTreeItem.SkipItem
        {
            get { return Informative; }
        }

        public override IEnumerable<XElement> GetXamlElements(string language)
        {
            // As an iterator, this check runs only when the result is enumerated, not at the call.
            // XElement flattens the nested sequences, so each item's ListItem becomes a direct
            // child; StartIndex is written only when Start exceeds 1.
            if (Items.Count == 0)
            {
                throw new InvalidOperationException("List does not contain items");
            }

            var markerStyle = !string.IsNullOrEmpty(MarkerStyle) ? new XAttribute("MarkerStyle", MarkerStyle) : null;

            var startIndex = Start > 1 ? new XAttribute("StartIndex", Start) : null;

            yield return new XElement("List", new object[] { markerStyle, startIndex, from x in Items select x.GetXamlElements(language) });
        }

        public IEnumerable<XElement> GetXamlElements(string language, int index)
        {
            if (Items.Count == 0)
            {
                throw new InvalidOperationException("List does not contain items");
            }

            if (index < 0 || index >= Items.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            var markerStyle = !string.IsNullOrEmpty(MarkerStyle) ? new XAttribute("MarkerStyle", MarkerStyle) : null;

            // Numbering continues from Start: with Start 5 and index 2 the value is 7; with Start
            // 0 it falls back to index + 1, so index 2 gives 3. A result of 1 writes no attribute.
            var validStart = Start > 0 ? Start + index : index + 1;

            var startIndex = validStart > 1 ? new XAttribute("StartIndex", validStart) : null;

            yield return new XElement("List", new object[] { markerStyle, startIndex, Items[index].GetXamlElements(language) });
        }
    }
}
