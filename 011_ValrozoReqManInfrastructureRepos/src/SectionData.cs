/*
 * Section node of the requirements tree: Items holds nested sections, extracts, titles and other
 * section content, exposed both as typed views and as IAssessmentTreeItem children for assessment.
 * Informative sections report SkipItem and are filtered out of a parent section's Children.
 * FindById walks nested sections recursively, and Title picks a TitleData by language.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using Valrozo.ReqMan.Model;
    using Valrozo.Serialization.Xml;

    public class SectionData : SectionContentData, IAssessmentTreeItem
    {
        private string id;

        public SectionData()
            : this(null, (SectionContentData[])null)
        {
        }

        public SectionData(params SectionContentData[] items)
            : this(null, items)
        {
        }

        public SectionData(string id, params SectionContentData[] items)
        {
            Id = id;

            Items = items != null ? new Collection<SectionContentData>(items.ToList()) : new Collection<SectionContentData>();
        }

        /// <summary>
        /// Same lazy scheme as ListExtractItemData: a null id becomes a new GUID on first read and
        /// is kept.
        /// </summary>
        public string Id
        {
            get
            {
                if (this.id == null)
                {
                    this.id = Guid.NewGuid().ToString();
                }

                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        public bool Informative { get; set; }

        public Collection<SectionContentData> Items { get; private set; }

        public string Type { get; set; }

        IEnumerable<IAssessmentTreeItem> IAssessmentTreeItem.Children
        {
            // Any item whose SkipItem is true is left out here, so an Informative subsection is
            // not reached through this property.
            get { return Items.OfType<IAssessmentTreeItem>().Where(child => !child.SkipItem); }
        }

        bool IAssessmentTreeItem.OnlyProcessChildren
        {
            get { return false; }
        }

        RequirementType IAssessmentTreeItem.RequirementType
        {
            get { return RequirementType.Section; }
        }

        bool IAssessmentTreeItem.SkipItem
        {
            get { return this.Informative; }
        }

        public IEnumerable<ExtractData> Extracts()
        {
            return Items.OfType<ExtractData>();
        }

        public IEnumerable<SectionData> Sections()
        {
            return Items.OfType<SectionData>();
        }

        public SectionData FindById(string id)
        {
            // Depth-first, pre-order search: this section is checked first, then each nested
            // SectionData in Items order, returning the first match or null. Sections held inside
            // extracts or other item types are not searched.
            Contract.Requires(!string.IsNullOrEmpty(id), "id is null or empty.");

            if (Id == id)
            {
                return this;
            }

            foreach (var item in Items.OfType<SectionData>())
            {
                var found = item.FindById(id);

                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        public TitleData Title(string language)
        {
            Contract.Requires(!string.IsNullOrEmpty(language), "language is null or empty.");

            return Items.OfType<TitleData>().FirstInLanguageOrFallbackLanguage(language);
        }
    }
}
