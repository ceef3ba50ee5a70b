/*
 * Two XML serializers built on ValueObjectSerializerBase: each supplies a default name and
 * registers, through the base class's Properties set, which property of its data type goes through
 * AddAttribute and which through AddContent.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System.Linq.Expressions;

    using Valrozo.Serialization.Xml;

    public sealed class ListSerializer : ValueObjectSerializerBase<ListData>
    {
        public ListSerializer(IDataLayer context)
            : base(context)
        {
        }

        public override string GetDefaultName()
        {
            return "List";
        }

        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.MarkerStyle);
            Properties.AddContent(x => x.Items);
        }
    }

    public sealed class ExtractTranslationSerializer : ValueObjectSerializerBase<ExtractTranslationData>
    {
        public ExtractTranslationSerializer(IDataLayer context)
            : base(context)
        {
        }

        public override string GetDefaultName()
        {
            // The default name is Text rather than a name taken from ExtractTranslationData, so
            // the two are not interchangeable when matching names.
            return "Text";
        }

        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.Language);
            Properties.AddContent(x => x.Content);
        }
    }
}
