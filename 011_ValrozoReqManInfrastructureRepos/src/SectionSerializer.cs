/*
 * Serializer for SectionData on ValueObjectSerializerBase. Besides the default name and the member
 * mappings, it overrides IsRootCollection and GetResourceName, which no other serializer here
 * does; SectionData is also the type that VisualDocumentRepository loads through GetRootSet.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using Valrozo.Serialization.Xml;

    public sealed class SectionSerializer : ValueObjectSerializerBase<SectionData>
    {
        #region Constructors

        public SectionSerializer(IDataLayer context) : base(context)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Always true; the other serializers here leave this property as it is in the base class.
        /// </summary>
        public override bool IsRootCollection
        {
            get { return true; }
        }

        #endregion Public Methods

        #region Methods

        public override string GetResourceName()
        {
            // A fixed resource name, independent of the section instance.
            return "Checklist";
        }

        public override string GetDefaultName()
        {
            return "Section";
        }

        /// <summary>
        /// Three scalar members use AddAttribute, and the Items collection uses AddContent.
        /// </summary>
        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.Id);
            Properties.AddAttribute(x => x.Informative);
            Properties.AddAttribute(x => x.Type);
            Properties.AddContent(x => x.Items);
        }

        #endregion Methods
    }
}
