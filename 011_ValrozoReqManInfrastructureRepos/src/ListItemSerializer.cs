/*
 * Serializer for ListItemData on ValueObjectSerializerBase, with a fixed default name and a single
 * content mapping.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using Valrozo.Serialization.Xml;

    public sealed class ListItemSerializer: ValueObjectSerializerBase<ListItemData>
    {
        #region Constructors

        public ListItemSerializer(IDataLayer context) : base(context)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override string GetDefaultName()
        {
            return "ListItem";
        }

        #endregion Public Methods

        #region Methods

        protected override void RegisterProperties()
        {
            // No Id or other attribute is mapped here, unlike ListExtractItemSerializer, so
            // Content is the item's only registered member.
            Properties.AddContent(x => x.Content);
        }

        #endregion Methods
    }
}
