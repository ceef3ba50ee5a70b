/*
 * Describes how the assessment context entity maps to XML: it is a singleton, identified by its
 * Id, under the resource name AssessmentContext. Id is registered as an attribute, and the
 * manufacturer, product and scope as elements.
 */
using System;
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	public sealed class AsessementContextSerializer : EntityObjectSerializerBase<AsessementContext>
	{
		public AsessementContextSerializer(IDataLayer context)
			: base(context)
		{ }

		public override Boolean IsSingleton
		{
			get { return true; }
		}

		public override String GetIdForItem(AsessementContext item)
		{
			return item.Id;
		}

		public override String GetResourceName()
		{
			// This string is spelled differently from the type name.
			return "AssessmentContext";
		}

		protected override void RegisterProperties()
		{
			Properties.AddAttribute(x => x.Id);
			Properties.AddElement(x => x.Manufacturer);
			Properties.AddElement(x => x.Product);
			Properties.AddElement(x => x.Scope);
		}
	}
}
