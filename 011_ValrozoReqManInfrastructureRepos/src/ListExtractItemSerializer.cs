/*
 * Serializer for ListExtractItemData, built on ValueObjectSerializerBase and tied to an IDataLayer
 * through its constructor; it overrides the default name and declares which members are mapped.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using Valrozo.Serialization.Xml;

    public sealed class ListExtractItemSerializer: ValueObjectSerializerBase<ListExtractItemData>
    {
        #region Constructors

        public ListExtractItemSerializer(IDataLayer context) : base(context)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override string GetDefaultName()
        {
            // A fixed name, the same for every instance.
            return "ListItemBlock";
        }

        #endregion Public Methods

        #region Methods

        /// <summary>
        /// Content is the only member mapped with AddContent; the scalar Id and Informative go
        /// through AddAttribute.
        /// </summary>
        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.Id);
            Properties.AddContent(x => x.Content);
            Properties.AddAttribute(x => x.Informative);
        }

        #endregion Methods
    }
}
