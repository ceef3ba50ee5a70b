/*
 * Serializer for QuestionTranslationData on ValueObjectSerializerBase: it maps one language-tagged
 * question text under a fixed default name.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using Valrozo.Serialization.Xml;

    public sealed class QuestionTranslationSerializer: ValueObjectSerializerBase<QuestionTranslationData>
    {
        #region Constructors

        public QuestionTranslationSerializer(IDataLayer context) : base(context)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override string GetDefaultName()
        {
            // This is distinct from QuestionSerializer's "QuestionBlock", which holds the Id and
            // the items.
            return "Question";
        }

        #endregion Public Methods

        #region Methods

        protected override void RegisterProperties()
        {
            // The language is registered as an attribute and the text as content.
            Properties.AddAttribute(x => x.Language);
            Properties.AddContent(x => x.Text);
        }

        #endregion Methods
    }
}
