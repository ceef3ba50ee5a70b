namespace Valrozo.ReqMan.Infrastructure {
    using System;
    using System.Diagnostics.Contracts;
    using System.IO;
    using CommonServiceLocator;
    using Unity;
    using Unity.Lifetime;
    using ReqMan.Model;
    using Valrozo.Document.Repository;
    using Valrozo.Serialization.Xml;

    /// <summary>
    /// Represents the currently opened project in the application.
    /// </summary>
    public class Project : IProject {
        private readonly IUnityContainer projectContainer;

        private LibraryCatalogEntry checklistInfo;

        private string projectDataConnectionString;

        /// <summary>
        /// Initializes a new instance of the Project class.
        /// </summary>
        /// <param name="container"> The Application wide container. </param>
        public Project(IUnityContainer container) {
            Contract.Requires<ArgumentNullException>(container != null, "container is null.");

            // Project registrations go into a child container so they stay apart from the
            // application container.
            this.projectContainer = container.CreateChildContainer();
            this.ProjectServiceLocator = new UnityServiceLocator(this.projectContainer);
            // The child container is also kept in the parent under the name "ProjectContainer".
            container.RegisterInstance("ProjectContainer", this.projectContainer);
        }

        /// <summary>
        /// Gets or sets checklist info related to the currently opened project in the application.
        /// </summary>
        public LibraryCatalogEntry ChecklistInfo {
            get { return this.checklistInfo; }

            set {
                // Setting the same entry again skips re-pointing the data store and re-registering
                // the repository.
                if (value == this.checklistInfo) {
                    return;
                }

                this.checklistInfo = value;

                // A null entry is stored but leaves the previous library file and repository in
                // place.
                if (this.checklistInfo != null) {
                    this.SetFileNameOnDataContext("LibraryContext", this.checklistInfo.Path);
                    this.RegisterGuideRepositoryForChecklist();
                }
            }
        }

        /// <summary>
        /// Gets or sets project data connection string.
        /// </summary>
        public string ProjectDataConnectionString {
            get { return this.projectDataConnectionString; }

            set {
                // Re-pointing runs only on a real change; a null value is passed on to the data
                // store.
                if (value == this.projectDataConnectionString) {
                    return;
                }

                this.projectDataConnectionString = value;
                this.SetFileNameOnDataContext("ProjectContext", this.projectDataConnectionString);
            }
        }

        /// <summary>
        /// Gets service locator related to the current project.
        /// </summary>
        public IServiceLocator ProjectServiceLocator { get; private set; }

        /// <summary>
        /// Register the necessary types in the container for working with guide documents.
        /// </summary>
        private void RegisterGuideRepositoryForChecklist() {
            string path = this.ChecklistInfo.GuidePath;
            IPackageDocumentRepository repository;
            // The placeholder repository is used when the guide path is empty or the file is
            // missing.
            if (!string.IsNullOrEmpty(path) && File.Exists(path)) {
                repository = new PackageDocumentRepository(path);
            }
            else {
                // dummy has precedence when file is not specified or it does not exist
                repository = new DummyPackageDocumentRepository();
            }

            // Registered on the project container, so the instance is kept per project,
            // replacing the previous registration.
            this.projectContainer.RegisterInstance(repository, 
                new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// Sets the specified filename on the specified data context.
        /// </summary>
        /// <param name="contextName">The name of the context to modify.</param>
        /// <param name="fileName">The filename to set on the context.</param>
        private void SetFileNameOnDataContext(string contextName, string fileName) {
            Contract.Requires(!string.IsNullOrEmpty(contextName), "contextName is null or empty.");

            // Needs a named IDataContext registered under contextName, or resolution fails.
            IDataContext dataContext = this.ProjectServiceLocator.GetInstance<IDataContext>(contextName);
            dataContext.DataStore.FileName = fileName;
        }
    }
}
