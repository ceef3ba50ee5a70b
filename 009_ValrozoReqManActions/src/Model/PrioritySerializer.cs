/*
 * Maps priorities to and from the XML store: each one sits under the Priorities resource, with its
 * Id as both the attribute and the key.
 */
using System;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Actions.Model
{
	/// <summary>
	/// Priorities are entities kept under "Priorities" and keyed by Id.
	/// </summary>
	public sealed class PrioritySerializer : EntityObjectSerializerBase<Priority>
	{
		public PrioritySerializer(IDataLayer context)
			: base(context)
		{ }

		public override String GetIdForItem(Priority item)
		{
			return item.Id;
		}

		public override String GetResourceName()
		{
			return "Priorities";
		}

		protected override void RegisterProperties()
		{
			Properties.AddAttribute(x => x.Id);
			// Description and Value are written as child elements rather than attributes, next to
			// the Id attribute.
			Properties.AddElement(x => x.Description);
			Properties.AddElement(x => x.Value);
		}
	}
}
