using System;
using System.Collections.Generic;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Actions.Model
{
	/// <summary>
	/// Actions are entities kept under "Actions" and keyed by Id; their priority and responsible
	/// person refer to entities held in their own root sets.
	/// </summary>
	public sealed class ActionItemSerializer : EntityObjectSerializerBase<ActionItem>
	{
		public ActionItemSerializer(IDataLayer context)
			: base(context)
		{ }

		public override String GetIdForItem(ActionItem item)
		{
			return item.Id;
		}

		public override String GetResourceName()
		{
			return "Actions";
		}

		protected override void RegisterProperties()
		{
			Properties.AddAttribute(x => x.Id);
			Properties.AddElement(x => x.Completed);
			Properties.AddElement(x => x.Description);
			Properties.AddElement(x => x.Priority);
			Properties.AddElement(x => x.ResponsiblePerson);
			Properties.AddElement(x => x.RequirementId);
			Properties.AddElement(x => x.RequirementNumber);
		}

		/// <summary>
		/// A priority or person deleted from the project leaves the actions that referred to it.
		/// </summary>
		protected override void HandleDeletionOfReferenceObject(object objectToDelete, IEnumerable<ActionItem> items)
		{
			foreach (var action in items)
			{
				if (action.Priority == objectToDelete)
					action.Priority = null;
				if (action.ResponsiblePerson == objectToDelete)
					action.ResponsiblePerson = null;
			}
		}
	}
}
