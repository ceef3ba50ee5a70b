/*
 * Gives out two kinds of application information. One is the running instance's information, which
 * is fixed at construction. The other is the information stored in the project, which is read from
 * and written to through the project context's singleton storage. When the project holds no such
 * singleton, it is read instead from an older XML document in the data store. The stored copy is
 * only replaced when SetProjectApplicationInformation copies the instance information over it,
 * which ApplicationInformationRespositoryComitter does before each commit.
 */
using System;
using System.Diagnostics.Contracts;
using System.Xml.Linq;
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using Unity;
using XmlConvert = System.Xml.XmlConvert;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	/// <summary>Represents an application information repository.</summary>
	public class ApplicationInformationRespository : IApplicationInformationRespository
	{
		/// <summary>
		/// Supplied once at construction and never replaced. It is both the value returned for the
		/// instance and the value written into the project.
		/// </summary>
		private readonly ApplicationInformation instanceApplicationInformation;
		private readonly IDataContext projectContext;

		/// <summary>Initializes a new instance of the <see cref="ApplicationInformationRespository" /> class.</summary>
		/// <param name="projectContext">Project context.</param>
		/// <param name="instanceApplicationInformation">Application instance information.</param>
		public ApplicationInformationRespository(
			[Dependency("ProjectContext")] IDataContext projectContext,
			ApplicationInformation instanceApplicationInformation)
		{
			Contract.Requires(projectContext != null, "projectContext is null.");
			Contract.Requires(instanceApplicationInformation != null, "thisApplicationInformation is null.");

			this.projectContext = projectContext;
			this.instanceApplicationInformation = instanceApplicationInformation;
		}

		/// <summary>Gets the application instance information.</summary>
		/// <returns>The application instance information.</returns>
		public ApplicationInformation GetInstanceApplicationInformation()
		{
			return instanceApplicationInformation;
		}

		/// <summary>Gets the applications project information.</summary>
		/// <returns>The applications project information.</returns>
		public ApplicationInformation GetProjectApplicationInformation()
		{
			ApplicationInformation result = projectContext.GetSingleton<ApplicationInformation>();

			if (result != null)
			{
				return result;
			}

			// A null singleton means the project has never saved this information, so the older
			// document is tried instead.
			return TryToGetLegacyApplicationInformation();
		}

		/// <summary>Sets the project application information.</summary>
		public void SetProjectApplicationInformation()
		{
			projectContext.SetSingleton(instanceApplicationInformation);
		}

		private ApplicationInformation TryToGetLegacyApplicationInformation()
		{
			XDocument document = null;
			IDataStore dataStore = projectContext.DataStore;

			// The store is opened only for this single load and closed again in the finally block,
			// so a failing LoadDocument still leaves it closed.
			dataStore.OpenForReading();

			try
			{
				document = dataStore.LoadDocument("Legacy_Version1Appinfo");
			}
			finally
			{
				dataStore.Close();
			}

			// Any missing document, root or required element gives a placeholder result instead of
			// an exception.
			if (document == null ||
				document.Root == null ||
				document.Root.Element("ApplicationId") == null ||
				document.Root.Element("ProjectVersionNumber") == null)
			{
				// Null id and version 0 stand for "no information found".
				return new ApplicationInformation(null, 0);
			}

			string applicationId = document.Root.Element("ApplicationId").Value;
			// XmlConvert parses independently of culture, so text "3" gives 3. Non-numeric or
			// out-of-range text throws instead of falling back.
			int projectVersion = XmlConvert.ToInt32(document.Root.Element("ProjectVersionNumber").Value);

			return new ApplicationInformation(applicationId, projectVersion);
		}
	}
}
