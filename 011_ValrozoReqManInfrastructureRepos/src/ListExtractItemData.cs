/*
 * One entry of a list extract, whose Content mixes localized text blocks, questions and other
 * extract content. The assessment tree walks the Content entries that implement
 * IAssessmentTreeItem, while GetXamlElements picks one ExtractTranslationData by language and
 * renders its blocks into a ListItem element.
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

    public class ListExtractItemData : IAssessmentTreeItem
    {
        private string id;

        public ListExtractItemData()
            : this(null, (ExtractContentData[])null)
        {
        }

        public ListExtractItemData(params ExtractContentData[] items)
            : this(null, items)
        {
        }

        public ListExtractItemData(string id, params ExtractContentData[] items)
        {
            Id = id;

            Content = items != null ? new Collection<ExtractContentData>(items.ToList()) : new Collection<ExtractContentData>();
        }

        public Collection<ExtractContentData> Content { get; private set; }

        /// <summary>
        /// A null id is replaced by a new GUID on first read and kept, so repeated reads agree;
        /// assigning null makes the next read generate a different one.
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

        public IEnumerable<QuestionData> Questions
        {
            // Questions are the QuestionData entries of Content, in insertion order.
            get { return Content.OfType<QuestionData>(); }
        }

        IEnumerable<IAssessmentTreeItem> IAssessmentTreeItem.Children
        {
            get { return Content.OfType<IAssessmentTreeItem>(); }
        }

        bool IAssessmentTreeItem.OnlyProcessChildren
        {
            get { return false; }
        }

        RequirementType IAssessmentTreeItem.RequirementType
        {
            get { return RequirementType.Extract; }
        }

        bool IAssessmentTreeItem.SkipItem
        {
            get { return this.Informative; }
        }

        public bool Informative { get; set; }

        public IEnumerable<XElement> GetXamlElements(string language)
        {
            // Which translation is chosen when the language is absent depends on
            // FirstInLanguageOrFallbackLanguage; as an iterator, nothing here runs until the
            // result is enumerated.
            var translation = Content.OfType<ExtractTranslationData>().FirstInLanguageOrFallbackLanguage(language);

            yield return new XElement("ListItem", translation.Content.Select(x => x.ToXamlElement()));
        }
    }
}
