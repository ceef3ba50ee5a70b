/*
 * Hands out the project's priorities, read from the project data context the first time they are
 * asked for and kept from then on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Unity;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Actions.Model
{
	/// <summary>
	/// The priorities of the project, kept in the project file.
	/// </summary>
	public sealed class PriorityRepository : IPriorityRepository
	{
		private readonly Lazy<ICollection<Priority>> priorities;

		public PriorityRepository([Dependency("ProjectContext")] IDataContext projectContext)
		{
			Contract.Requires(projectContext != null, "projectContext is null.");

			// Lazy defers GetRootSet to the first GetAll, and every later call returns that same
			// collection.
			this.priorities = new Lazy<ICollection<Priority>>(() => projectContext.GetRootSet<Priority>());
		}

		public ICollection<Priority> GetAll()
		{
			return this.priorities.Value;
		}
	}
}
