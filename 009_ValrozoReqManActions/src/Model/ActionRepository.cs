using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Unity;
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Actions.Model
{
	/// <summary>
	/// The actions of the project, kept in the project file.
	/// </summary>
	public sealed class ActionRepository : IActionRepository
	{
		private readonly Lazy<ICollection<ActionItem>> actions;
		private readonly ITitleRepository titleRepository;

		public ActionRepository([Dependency("ProjectContext")] IDataContext projectContext, ITitleRepository titleRepository)
		{
			Contract.Requires(projectContext != null, "projectContext is null.");
			Contract.Requires(titleRepository != null, "titleRepository is null.");

			this.titleRepository = titleRepository;
			this.actions = new Lazy<ICollection<ActionItem>>(() => projectContext.GetRootSet<ActionItem>());
		}

		public ActionItem Create(string requirementId)
		{
			return new ActionItem
			{
				Id = Guid.NewGuid().ToString(),
				RequirementId = requirementId,
				RequirementNumber = string.IsNullOrEmpty(requirementId) ? null : this.titleRepository.GetFriendlyId(requirementId)
			};
		}

		public ICollection<ActionItem> GetAll()
		{
			// The live collection: actions added to or removed from it are saved with the project.
			return this.actions.Value;
		}
	}
}
