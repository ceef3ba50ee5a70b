/*
 * Serializer for ParagraphData on ValueObjectSerializerBase, with a fixed default name and only
 * its text mapped.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using Valrozo.Serialization.Xml;

    public sealed class ParagraphSerializer : ValueObjectSerializerBase<ParagraphData>
    {
        #region Constructors

        public ParagraphSerializer(IDataLayer context) : base(context)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override string GetDefaultName()
        {
            return "Paragraph";
        }

        #endregion Public Methods

        #region Methods

        protected override void RegisterProperties()
        {
            // Text is the paragraph's only registered member, and it uses AddContent rather than
            // AddAttribute.
            Properties.AddContent(x => x.Text);
        }

        #endregion Methods
    }
}
