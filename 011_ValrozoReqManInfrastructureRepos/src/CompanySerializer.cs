/*
 * Maps the Company entity to XML under the resource name Companies, keyed by its Id. Id is
 * registered as an attribute and the contact fields as elements.
 */
using System;
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	public sealed class CompanySerializer : EntityObjectSerializerBase<Company>
	{
		public CompanySerializer(IDataLayer context)
			: base(context)
		{ }

		/// <summary>
		/// The identity is read straight from the item, so a null item throws a
		/// NullReferenceException.
		/// </summary>
		public override String GetIdForItem(Company item)
		{
			return item.Id;
		}

		public override String GetResourceName()
		{
			return "Companies";
		}

		protected override void RegisterProperties()
		{
			Properties.AddAttribute(x => x.Id);
			Properties.AddElement(x => x.Address);
			Properties.AddElement(x => x.BusinessName);
			Properties.AddElement(x => x.EmailAddress);
			Properties.AddElement(x => x.FaxNumber);
			Properties.AddElement(x => x.TelephoneNumber);
			Properties.AddElement(x => x.Website);
		}
	}
}
