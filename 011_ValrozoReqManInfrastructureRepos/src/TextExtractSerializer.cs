/*
 * Serializer for TextExtractData on ValueObjectSerializerBase: it maps the extract's Id, its
 * informative flag and its content under a fixed default name.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using Valrozo.Serialization.Xml;

    public sealed class TextExtractSerializer : ValueObjectSerializerBase<TextExtractData>
    {
        #region Constructors

        public TextExtractSerializer(IDataLayer context) : base(context)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override string GetDefaultName()
        {
            return "TextBlock";
        }

        #endregion Public Methods

        #region Methods

        protected override void RegisterProperties()
        {
            // Id and Informative match the properties inherited from ExtractData.
            Properties.AddAttribute(x => x.Id);
            Properties.AddAttribute(x => x.Informative);
            Properties.AddContent(x => x.Content);
        }

        #endregion Methods
    }
}
