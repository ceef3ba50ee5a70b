/*
 * One language's version of an extract's content: a language tag plus an ordered collection of
 * block items, chosen by language in ListExtractItemData through ILocalized.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System.Collections.ObjectModel;
    using System.Linq;

    using Valrozo.Serialization.Xml;
    using Valrozo.ReqMan.Model;

    public class ExtractTranslationData : ExtractContentData, ILocalized
    {
        public ExtractTranslationData()
            : this(null, null)
        {
        }

        public ExtractTranslationData(string language, params BlockItemData[] items)
        {
            Language = language;

            // A null items array gives an empty collection, and the private setter keeps Content
            // from becoming null afterwards.
            Content = items != null ? new Collection<BlockItemData>(items.ToList()) : new Collection<BlockItemData>();
        }

        public Collection<BlockItemData> Content { get; private set; }

        public string Language { get; set; }
    }
}
