/*
 * Builds, for each test, a Unity container registered the way the running program's is, with its
 * files, settings and dialogs pointed at a fresh temporary folder and at canned answers. Tests
 * reach the session, the library catalogue and the container through it, and drive projects
 * through New, Open and Save, which follow the project controller's sequences. New ends in Save,
 * and both Save and a successful Open add the file to the recent-files service, so every project a
 * test touches enters that list.
 */
namespace Valrozo.ReqMan.Infrastructure.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Microsoft.Practices.Prism.Events;
    using Unity;
    using Unity.Lifetime;
    using Valrozo.Process;
    using Valrozo.ReqMan.Infrastructure.Repositories;
    using Valrozo.ReqMan.Model;
    using Valrozo.Serialization.Xml;

    /// <summary>
    /// A container filled as the program's bootstrapper and modules fill it, with the dialogs
    /// answered by the test, and the project controller's open, new and save sequences.
    /// </summary>
    internal sealed class ApplicationHost
    {
        /// <summary>
        /// Written into hand-built version-one files and compared when a file is opened. A file
        /// carrying another value fails to open with the invalid-application message.
        /// </summary>
        public const string ApplicationId = "6c4857a9-a049-42bb-b6d9-c3597f9df509";

        /// <summary>
        /// Runs once, before the first host is created, so every container in the test process sees
        /// the same variable.
        /// </summary>
        static ApplicationHost()
        {
            // Settings and the recent-files list of the tests stay out of the user's profile.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "reqman-tests-config"));
        }

        public ApplicationHost()
        {
            // A new GUID per host gives each test its own empty folder, so projects with the same
            // name in different tests, such as Press, never collide.
            Folder = Path.Combine(Path.GetTempPath(), "reqman-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Container = new UnityContainer();
            // One event aggregator per container, so publishers and subscribers resolved
            // separately share it.
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            // The tests that write version 5 into a file, or convert from version 0 to 4, are
            // measured against ProjectFileVersionNumber 4.
            Container.RegisterInstance(new ApplicationInformation
            {
                ApplicationId = ApplicationId,
                ApplicationName = "ReqWorks",
                ProjectFileVersionNumber = 4,
                ApplicationBuild = new BuildVersion(new Version(4, 0, 0, 0)),
            });
            Container.RegisterType<ITaskBuilder, UnityTaskBuilder>();
            Container.RegisterType<ITaskManager, TaskManager>();
            // The catalogue scans the Data folder beside the executable; here that is the Data
            // folder shipped beside the tests.
            Container.RegisterInstance<IFileSystemProxy>(new DummyFileSystem
            {
                OnDirectoryEnumerateFiles = (path, pattern, option) => Directory.EnumerateFiles(
                    path == PathHelper.DataFolderInApplicationFolder ? ShippedDataFolder : path, pattern, option),
                OnFileExists = File.Exists,
                OnXDocumentLoad = XDocument.Load,
                OnXDocumentSave = (document, path) => document.Save(path),
            });
            // A string registered under the name SettingsPath; it places Settings.xml inside this
            // host's own folder.
            Container.RegisterInstance("SettingsPath", Path.Combine(Folder, "Settings.xml"), new ContainerControlledLifetimeManager());
            // A single provider per container, so settings saved through one resolved instance are
            // seen by the next.
            Container.RegisterType<ISettingsFileProvider, SettingsFileProvider>(new ContainerControlledLifetimeManager());
            // Dialogs are answered by these objects instead of windows: messages are recorded, and
            // the proposed project location is accepted unchanged.
            Container.RegisterInstance<IMessageBoxService>(Messages);
            Container.RegisterInstance<IRequestNewProjectFileInfoService>(Locations);

            // Constructed after the registrations above; only their effect on the container is
            // used.
            new InfrastructureModule(Container);
            new RepositoryModule(Container);
        }

        public static string ShippedDataFolder
        {
            // The Data folder beside the test assembly; the DummyFileSystem above maps the
            // program's data folder onto it.
            get { return Path.Combine(Path.GetDirectoryName(typeof(ApplicationHost).Assembly.Location), "Data"); }
        }

        public IUnityContainer Container { get; private set; }

        public string Folder { get; private set; }

        public MessageBoxAnswers Messages { get; } = new MessageBoxAnswers();

        public ProjectLocationAnswers Locations { get; } = new ProjectLocationAnswers();

        public IUserSession Session
        {
            // Resolved on every access; tests that set CurrentProject and read it back rely on the
            // container returning the same session each time.
            get { return Container.Resolve<IUserSession>(); }
        }

        public LibraryCatalogEntry ShippedLibrary
        {
            // Single throws unless the catalogue holds exactly one entry, so a second library in
            // the Data folder would break every test that uses this property.
            get { return Container.Resolve<ILibraryCatalogProvider>().Catalogus.Single(); }
        }

        /// <summary>
        /// New project: a project folder with its child folders, the project made current, then
        /// saved.
        /// </summary>
        public IProject New(LibraryCatalogEntry library, string name)
        {
            // The project folder and its Documents and Images children exist before the first save
            // writes the file.
            var projectFileInfo = ProjectFileInfo.FromLocationAndProjectName(Folder, name);
            projectFileInfo.CreateDirectory();
            Array.ForEach(new[] { "Documents", "Images" }, projectFileInfo.CreateChildDirectory);
            Session.CurrentProject = new Project(Container) { ChecklistInfo = library };
            Session.CurrentProject.ProjectDataConnectionString = projectFileInfo.FilePath;
            // Saving right away writes the file, so the connection string of the returned project
            // names a file that Open can read.
            Save(Session.CurrentProject);
            return Session.CurrentProject;
        }

        /// <summary>
        /// Open: version check, conversion of an older file, then the project made current.
        /// Returns null where the program shows an error and opens nothing.
        /// </summary>
        public IProject Open(string projectFilePath)
        {
            // A project built only to reach this file's versioning service.
            var project = new Project(Container) { ProjectDataConnectionString = projectFilePath };
            var versioningService = project.ProjectServiceLocator.GetInstance<IVersioningService>();
            var versionCheckResult = versioningService.CanOpenFile();
            // Three outcomes. If the file can open, go straight on. If it can't open and needs no
            // conversion (for example a file of version 5), return null after the error text has
            // been shown. If it needs conversion, run the converter.
            if (!versionCheckResult.CanOpen)
            {
                if (!versionCheckResult.ProjectFileNeedsConversion)
                {
                    return null;
                }

                var result = project.ProjectServiceLocator.GetInstance<IConversionService>().Convert(
                    projectFilePath, versioningService.ActualProjectFileVersion, versioningService.RequiredProjectFileVersion);
                if (!result.Success)
                {
                    return null;
                }

                // Conversion may write elsewhere: a version-one Old.rpf ends as Old/Old.rpf. The
                // project is therefore rebuilt on the output file, and that path is the one added
                // to the recent list.
                projectFilePath = result.OutputFile;
                project = new Project(Container) { ProjectDataConnectionString = projectFilePath };
            }

            // Read through the final file's own locator after any conversion, so ChecklistInfo
            // describes the library that file records.
            project.ChecklistInfo = project.ProjectServiceLocator.GetInstance<IVersioningService>().GetUsedChecklistInfo();
            Session.CurrentProject = project;
            Container.Resolve<RecentUsedFilesService>().AddItem(projectFilePath);
            return project;
        }

        /// <summary>
        /// Save: every data store helper prepares its data, then the project context commits.
        /// </summary>
        public void Save(IProject project)
        {
            // Every helper prepares its data before the single commit, so whatever the helpers
            // hold is in the context when it writes.
            foreach (var helper in project.ProjectServiceLocator.GetAllInstances<IDataStoreHelper>())
            {
                helper.BeforeCommit();
            }

            // The context is resolved by the name ProjectContext.
            project.ProjectServiceLocator.GetInstance<IDataContext>("ProjectContext").Commit();
            // A save-as changes ProjectDataConnectionString before calling Save, so the recent
            // list gets the new path.
            Container.Resolve<RecentUsedFilesService>().AddItem(project.ProjectDataConnectionString);
        }

        /// <summary>
        /// Records every text in call order, whatever its kind. Both questions return Answer, which
        /// is OK unless a test sets it, as the cancelled-conversion test sets Cancel.
        /// </summary>
        internal sealed class MessageBoxAnswers : IMessageBoxService
        {
            public List<string> Shown { get; } = new List<string>();

            public CustomDialogResults Answer { get; set; } = CustomDialogResults.OK;

            public void ShowError(string message) { Shown.Add(message); }

            public void ShowInformation(string message) { Shown.Add(message); }

            public CustomDialogResults ShowOkCancel(string message, CustomDialogIcons icon) { Shown.Add(message); return Answer; }

            public void ShowWarning(string message) { Shown.Add(message); }

            public CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon) { Shown.Add(message); return Answer; }
        }

        /// <summary>
        /// Accepts the proposed location, as a user pressing OK does.
        /// </summary>
        internal sealed class ProjectLocationAnswers : IRequestNewProjectFileInfoService
        {
            public ProjectFileInfo Show(ProjectFileInfo projectFileInfo) { return projectFileInfo; }
        }
    }
}
