/*
 * Maps the Person entity to XML under the resource name Persons, keyed by Id. Id is added as an
 * attribute, and the name and company fields are added as elements.
 */
using System;
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	public class PersonSerializer : EntityObjectSerializerBase<Person>
	{
		public PersonSerializer(IDataLayer context)
			: base(context)
		{ }

		public override String GetIdForItem(Person item)
		{
			return item.Id;
		}

		public override String GetResourceName()
		{
			return "Persons";
		}

		protected override void RegisterProperties()
		{
			Properties.AddAttribute(x => x.Id);
			Properties.AddElement(x => x.FirstName);
			Properties.AddElement(x => x.LastName);
			Properties.AddElement(x => x.CompanyName);
		}
	}
}
