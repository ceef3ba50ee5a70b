/*
 * Maps the Product entity to XML under the resource name Products, keyed by its Id.
 */
using System;
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	public sealed class ProductSerializer : EntityObjectSerializerBase<Product>
	{
		public ProductSerializer(IDataLayer context)
			: base(context)
		{ }

		public override String GetIdForItem(Product item)
		{
			return item.Id;
		}

		public override String GetResourceName()
		{
			return "Products";
		}

		protected override void RegisterProperties()
		{
			// Id goes through AddAttribute, and every other product property, including the image,
			// goes through AddElement.
			Properties.AddAttribute(x => x.Id);
			Properties.AddElement(x => x.CommercialName);
			Properties.AddElement(x => x.Function);
			Properties.AddElement(x => x.Model);
			Properties.AddElement(x => x.ProductName);
			Properties.AddElement(x => x.SerialNumber);
			Properties.AddElement(x => x.Serie);
			Properties.AddElement(x => x.YearOfManufacturing);
			Properties.AddElement(x => x.ProductImage);
		}
	}
}
