/*
 * Gives access to the project's single assessment context and to attached files in the project
 * data context. The first request reads the assessment context from the project context. If none
 * is stored, it creates one along with a new company and product, adds those to their root sets
 * and links them to it. Later requests reuse the same instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using Unity;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	public sealed class AssessmentContextRepository : IAssessmentContextRepository
	{
		private readonly Lazy<AsessementContext> assessmentContext;
	    private readonly IDataContext projectContext;

		public AssessmentContextRepository([Dependency("ProjectContext")] IDataContext projectContext)
		{
			Contract.Requires(projectContext != null, "projectContext is null.");

		    this.projectContext = projectContext;
		    // The lambda defers loading until GetAssessmentContext is first called, so building
		    // the repository does not touch stored data.
		    assessmentContext = new Lazy<AsessementContext>(() => LoadOrCreateAssessmentContext(projectContext));
		}

	    public AttachedFileInfo CreateNewAttachedFileInfo(string fileName = null)
	    {
	        // The whole file is read into memory, and the MIME type is taken from the file name.
	        var attachedFileInfo = new AttachedFileInfo
	        {
	            FileName = fileName,
	            Data = File.ReadAllBytes(fileName),
                MimeType = Mime.FromFileName(fileName).ToString()
	        };

            projectContext.GetRootSet<AttachedFileInfo>().Add(attachedFileInfo);

	        return attachedFileInfo;
	    }

	    public void DeleteAttachedFileInfo(string id)
	    {
            Contract.Requires(!String.IsNullOrEmpty(id), "id is null or empty.");

            projectContext.GetRootSet<AttachedFileInfo>().Remove(id);
	    }

		public AsessementContext GetAssessmentContext()
		{
			return this.assessmentContext.Value;
		}

		private static AsessementContext LoadOrCreateAssessmentContext(IDataContext context)
		{
			AsessementContext result = context.GetSingleton<AsessementContext>(false);
            if (result == null)
			{
				result = new AsessementContext();

				Company companyData = new Company();
				context.GetRootSet<Company>().Add(companyData);

				result.Manufacturer = companyData;

				Product productData = new Product();
				context.GetRootSet<Product>().Add(productData);

				result.Product = productData;

				context.SetSingleton(result);
			}

			return result;
		}
	}
}
