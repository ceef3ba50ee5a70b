/*
 * A text extract in the assessment tree whose content mixes translations with other items such as
 * questions. For the tree it reports type Extract, and its children are the content items that are
 * themselves tree items, so its questions become child requirements. SkipItem follows the
 * Informative flag. GetXamlElements renders the content of the translation chosen for the
 * requested language.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Valrozo.ReqMan.Model;

    public class TextExtractData : ExtractData, IAssessmentTreeItem
    {
        public TextExtractData()
            : this(null, (ExtractContentData[])null)
        {
        }

        public TextExtractData(params ExtractContentData[] items)
            : this(null, items)
        {
        }

        public TextExtractData(string id, params ExtractContentData[] items)
        {
            this.Id = id;
            // A null array gives an empty collection. Otherwise the items are copied, so changing
            // the passed array later does not alter Content.
            this.Content = items != null
                               ? new System.Collections.ObjectModel.Collection<ExtractContentData>(
                                     new List<ExtractContentData>(items))
                               : new System.Collections.ObjectModel.Collection<ExtractContentData>();
        }

        public System.Collections.ObjectModel.Collection<ExtractContentData> Content { get; private set; }

        public IEnumerable<QuestionData> Questions
        {
            get
            {
                return Content.OfType<QuestionData>();
            }
        }

        IEnumerable<IAssessmentTreeItem> IAssessmentTreeItem.Children
        {
            get
            {
                // This is filtered lazily on each enumeration, so later additions to Content also
                // appear as children.
                return Content.OfType<IAssessmentTreeItem>();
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
                return Model.RequirementType.Extract;
            }
        }

        bool IAssessmentTreeItem.SkipItem
        {
            get
            {
                // Informative extracts report themselves as skippable, while questions never do.
                return this.Informative;
            }
        }

        public override IEnumerable<XElement> GetXamlElements(string language)
        {
            // Only the ExtractTranslationData entries in Content are considered when picking the
            // language version to render.
            var translation = this.Content.OfType<ExtractTranslationData>().FirstInLanguageOrFallbackLanguage(language);

            foreach (var element in translation.Content.Select(x => x.ToXamlElement()))
            {
                yield return element;
            }
        }
    }
}
