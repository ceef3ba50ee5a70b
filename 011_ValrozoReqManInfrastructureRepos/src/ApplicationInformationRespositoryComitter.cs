using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	/// <summary>Helper for commiting application information.</summary>
	public class ApplicationInformationRespositoryComitter : IDataStoreHelper
	{
		private readonly IApplicationInformationRespository applicationInformationRespository;

		/// <summary>Initializes a new instance of the <see cref="ApplicationInformationRespositoryComitter" /> class.</summary>
		/// <param name="applicationInformationRespository">Application information repository.</param>
		public ApplicationInformationRespositoryComitter(
			IApplicationInformationRespository applicationInformationRespository)
		{
			Contract.Requires(applicationInformationRespository != null, "applicationInformationRespository is null.");

			this.applicationInformationRespository = applicationInformationRespository;
		}

		/// <summary>Called when before store is commited.</summary>
		public void BeforeCommit()
		{
			// Stamps the project with the running application's information right before each
			// commit.
			applicationInformationRespository.SetProjectApplicationInformation();
		}
	}
}
