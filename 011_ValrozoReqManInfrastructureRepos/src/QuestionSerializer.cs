/*
 * Serializer for QuestionData on ValueObjectSerializerBase: it maps the question's Id and its item
 * collection under a fixed default name.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using Valrozo.Serialization.Xml;

    public sealed class QuestionSerializer : ValueObjectSerializerBase<QuestionData>
    {
        #region Constructors

        public QuestionSerializer(IDataLayer context) : base(context)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override string GetDefaultName()
        {
            return "QuestionBlock";
        }

        #endregion Public Methods

        #region Methods

        protected override void RegisterProperties()
        {
            // Id is an attribute; the Items collection is the content.
            Properties.AddAttribute(x => x.Id);
            Properties.AddContent(x => x.Items);
        }

        #endregion Methods
    }
}
