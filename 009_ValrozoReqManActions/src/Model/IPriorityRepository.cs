/*
 * Gives access to the project's priorities as one collection.
 */
using System.Collections.Generic;

namespace Valrozo.ReqMan.Actions.Model
{
	public interface IPriorityRepository
	{
		ICollection<Priority> GetAll();
	}
}
