/*
 * Serializer for TitleData on ValueObjectSerializerBase: it maps one language's title parts under
 * a fixed default name.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using Valrozo.Serialization.Xml;

    public sealed class TitleSerializer : ValueObjectSerializerBase<TitleData>
    {
        #region Constructors

        public TitleSerializer(IDataLayer context) : base(context)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override string GetDefaultName()
        {
            return "Title";
        }

        #endregion Public Methods

        #region Methods

        protected override void RegisterProperties()
        {
            // Language is the only attribute; the other four parts use AddElement, where the other
            // serializers here use AddContent. VisualDocumentRepository.GetTitleText chooses
            // between Text and UnofficialText.
            Properties.AddAttribute(x => x.Language);
            Properties.AddElement(x => x.Prefix);
            Properties.AddElement(x => x.Number);
            Properties.AddElement(x => x.Text);
            Properties.AddElement(x => x.UnofficialText);
        }

        #endregion Methods
    }
}
