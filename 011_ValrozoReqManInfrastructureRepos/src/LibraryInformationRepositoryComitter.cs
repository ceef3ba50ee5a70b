using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using System;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	/// <summary>Helper for commiting library information.</summary>
	public class LibraryInformationRepositoryComitter : IDataStoreHelper
	{
		private readonly ILibraryInformationRepository libraryInformationRepository;
		private readonly IUserSession userSession;

		/// <summary>Initializes a new instance of the <see cref="LibraryInformationRepositoryComitter" /> class.</summary>
		/// <param name="userSession">User session.</param>
		/// <param name="libraryInformationRepository">Repository for library information.</param>
		public LibraryInformationRepositoryComitter(IUserSession userSession, ILibraryInformationRepository libraryInformationRepository)
		{
			Contract.Requires(userSession != null, "userSession is null.");
			Contract.Requires(libraryInformationRepository != null, "libraryInformationRepository is null.");

			this.userSession = userSession;
			this.libraryInformationRepository = libraryInformationRepository;
		}

		/// <summary>Called before the data store is committed.</summary>
		public void BeforeCommit()
		{
			// Only the checklist of the current project is recorded, so any earlier entries are
			// dropped on every commit.
			var project = userSession.CurrentProject;

			var addRef = new LibraryInformation(project.ChecklistInfo.Id, project.ChecklistInfo.Version)
			{
				Description = project.ChecklistInfo.DisplayName,
			};

			// SetUsedLibraries clears the set before adding, so exactly one library reference
			// remains after this call.
			libraryInformationRepository.SetUsedLibraries(new[] { addRef });
		}
	}
}
