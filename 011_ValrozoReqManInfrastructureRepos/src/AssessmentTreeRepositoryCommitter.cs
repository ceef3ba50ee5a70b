using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	/// <summary>Saves the assessment tree before the data store is committed.</summary>
	public class AssessmentTreeRepositoryCommitter : IDataStoreHelper
	{
		private readonly IRequirementRepository requirementRepository;

		/// <summary>Initializes a new instance of the <see cref="AssessmentTreeRepositoryCommitter" /> class.</summary>
		/// <param name="requirementRepository">Collection of assessment items.</param>
		public AssessmentTreeRepositoryCommitter(IRequirementRepository requirementRepository)
		{
			Contract.Requires(requirementRepository != null, "requirementRepository is null.");

			this.requirementRepository = requirementRepository;
		}

		/// <summary>Called before the data store is committed.</summary>
		public void BeforeCommit()
		{
			// Flushes the in-memory requirement tree so that the data store commit that follows
			// writes the current assessment state.
			requirementRepository.Save();
		}
	}
}
