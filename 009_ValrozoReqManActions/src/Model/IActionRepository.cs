using System.Collections.Generic;

namespace Valrozo.ReqMan.Actions.Model
{
	public interface IActionRepository
	{
		/// <summary>
		/// Makes a new action for the requirement without adding it: it joins the project when it
		/// is added to GetAll.
		/// </summary>
		ActionItem Create(string requirementId);

		ICollection<ActionItem> GetAll();
	}
}
