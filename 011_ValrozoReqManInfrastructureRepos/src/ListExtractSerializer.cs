/*
 * Serializer for ListExtractData on ValueObjectSerializerBase: it names the element and maps the
 * list's identity, marker settings, informative flag and item collection.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using Valrozo.Serialization.Xml;

    public sealed class ListExtractSerializer: ValueObjectSerializerBase<ListExtractData>
    {
        #region Constructors

        public ListExtractSerializer(IDataLayer context) : base(context)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override string GetDefaultName()
        {
            // A fixed name, the same for every instance.
            return "ListBlock";
        }

        #endregion Public Methods

        #region Methods

        /// <summary>
        /// Four scalar members use AddAttribute, and only the Items collection uses AddContent.
        /// </summary>
        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.Id);
            Properties.AddAttribute(x => x.MarkerStyle);
            Properties.AddAttribute(x => x.Start);
            Properties.AddAttribute(x => x.Informative);
            Properties.AddContent(x => x.Items);
        }

        #endregion Methods
    }
}
