using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using Unity;
using System;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	/// <summary>Represents a meta information repository.</summary>
	public class LibraryMetaInformationRepository : ILibraryMetaInformationRepository
	{
		private readonly Lazy<LibraryManifest> lazyLoadedManifest;

		/// <summary>Initializes a new instance of the <see cref="LibraryMetaInformationRepository" /> class.</summary>
		/// <param name="libraryContext">Library context.</param>
		public LibraryMetaInformationRepository([Dependency("LibraryContext")] IDataContext libraryContext)
		{
			Contract.Requires<ArgumentNullException>(libraryContext != null, "libraryContext is null.");

			// The manifest is read on the first GetManifest call and then cached for the lifetime
			// of this repository, so later changes in the library context are not seen.
			this.lazyLoadedManifest = new Lazy<LibraryManifest>(() => libraryContext.GetSingleton<LibraryManifest>());
		}

		/// <summary>Gets the manifest.</summary>
		/// <returns>The manifest.</returns>
		public LibraryManifest GetManifest()
		{
			return lazyLoadedManifest.Value;
		}
	}
}
