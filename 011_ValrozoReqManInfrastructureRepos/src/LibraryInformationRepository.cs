using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using Unity;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	/// <summary>Represents a library information repository.</summary>
	public class LibraryInformationRepository : ILibraryInformationRepository
	{
		private readonly Lazy<RootSet<LibraryInformation>> lazyLoadedLibrariesRootset;

		/// <summary>Initializes a new instance of the <see cref="LibraryInformationRepository" /> class.</summary>
		/// <param name="projectContext">Project context.</param>
		public LibraryInformationRepository([Dependency("ProjectContext")] IDataContext projectContext)
		{
			Contract.Requires(projectContext != null, "projectContext is null.");

			// The root set is loaded on first use and the same instance is shared by reads and
			// writes.
			this.lazyLoadedLibrariesRootset = new Lazy<RootSet<LibraryInformation>>(
				() =>
				projectContext.GetRootSet<LibraryInformation>());
		}

		/// <summary>Gets all used libraries.</summary>
		/// <returns>All used libraries.</returns>
		public IEnumerable<LibraryInformation> GetUsedLibraries()
		{
			return lazyLoadedLibrariesRootset.Value;
		}

		/// <summary>Sets the used libaries.</summary>
		/// <param name="libraries">The libraries.</param>
		public void SetUsedLibraries(IEnumerable<LibraryInformation> libraries)
		{
			RootSet<LibraryInformation> rootSet = lazyLoadedLibrariesRootset.Value;
			// Clearing first replaces the set rather than merging into it; a null argument leaves
			// the set empty.
			rootSet.Clear();

			if (libraries == null)
			{
				return;
			}

			foreach (var libraryRef in libraries)
			{
				rootSet.Add(libraryRef);
			}
		}
	}
}
