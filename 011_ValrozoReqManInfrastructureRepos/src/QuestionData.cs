/*
 * A question in the assessment tree, holding its text as a collection of translations. Toward the
 * tree it is always a leaf of type Question that is never skipped. Its id is generated on first
 * read when none was given. GetXamlElements yields a single element for the translation chosen for
 * the requested language.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Valrozo.ReqMan.Model;

    public class QuestionData : ExtractContentData, IAssessmentTreeItem
    {
        private string id;

        public QuestionData()
            : this(null, (QuestionTranslationData[])null)
        {
        }

        public QuestionData(params QuestionTranslationData[] items)
            : this(null, items)
        {
        }

        public QuestionData(string id, params QuestionTranslationData[] items)
        {
            this.Id = id;
            // The items are copied into a new list, so later changes to the passed array do not
            // affect Items. A null array gives an empty collection.
            this.Items = items != null
                             ? new System.Collections.ObjectModel.Collection<QuestionTranslationData>(
                                   new List<QuestionTranslationData>(items))
                             : new System.Collections.ObjectModel.Collection<QuestionTranslationData>();
        }

        public string Id
        {
            get
            {
                // A GUID is generated on the first read and kept, so repeated reads return the
                // same id. Setting the id to null causes a new GUID on the next read.
                if (id == null)
                {
                    id = Guid.NewGuid().ToString();
                }

                return id;
            }

            set
            {
                id = value;
            }
        }

        public System.Collections.ObjectModel.Collection<QuestionTranslationData> Items { get; private set; }

        IEnumerable<IAssessmentTreeItem> IAssessmentTreeItem.Children
        {
            get
            {
                // An empty iterator, so the tree builder treats a question as a leaf with no
                // children.
                yield break;
            }
        }

        bool IAssessmentTreeItem.OnlyProcessChildren
        {
            get
            {
                return false;
            }
        }

        RequirementType IAssessmentTreeItem.RequirementType
        {
            get
            {
                return Model.RequirementType.Question;
            }
        }

        bool IAssessmentTreeItem.SkipItem
        {
            get
            {
                return false;
            }
        }

        public IEnumerable<XElement> GetXamlElements(string language)
        {
            // Exactly one element is yielded, from the translation picked for the language or its
            // fallback.
            var translation = this.Items.FirstInLanguageOrFallbackLanguage(language);
            yield return translation.ToXamlElement();
        }
    }
}
