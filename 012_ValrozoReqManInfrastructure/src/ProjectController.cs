/*
 * Handles the project-level menu commands of a WPF Prism shell: creating, opening, saving, saving
 * under a new location, closing, printing, exporting and exiting. Each command is a Prism
 * DelegateCommand wired to a private execute and can-execute pair, and most can-execute checks
 * come down to whether the user session holds a current project. That current project is the
 * shared state: opening and creating set it, closing clears it, and both the session's change
 * event and explicit UpdateCommands calls make every command re-query its enabled state. Any
 * action that would replace the current project first goes through TryCloseCurrentDocument, which
 * may prompt to save and can stop the action. Saving runs each data store helper's BeforeCommit
 * before committing the project context, then updates the window title and the recent-files list.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Unity;

using Valrozo;
using Valrozo.Serialization.Xml;

using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Infrastructure.UI.Source.Controllers;
using Valrozo.ReqMan.Model;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.Infrastructure
{
    /// <summary>
    /// This class should handle all menucommands that project-related.
    /// </summary>
    public class ProjectController
        : IProjectController
    {
        #region Private fields

        /// <summary>
        /// Resolves the shell, event aggregator, dialog services and recent-files service, and is
        /// handed to every new Project this controller builds.
        /// </summary>
        private readonly IUnityContainer container;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Subfolders every project directory gets; they are created for new projects and are the
        /// only folders copied by save-as.
        /// </summary>
        private readonly string[] projectChildDirectoryNames;
        private readonly IRegionManager regionManager;
        /// <summary>
        /// Only its MainViewVisible flag is used, to show or hide the project view.
        /// </summary>
        private readonly UI.IShell shell;
        private readonly IUserSession userSession;

        #endregion Private fields

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectController"/> class.
        /// </summary>
        /// <param name="userSession">
        /// The current user session.
        /// </param>
        /// <param name="regionManager">
        /// The region manager.
        /// </param>
        /// <param name="container">
        /// The unity container parent.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If any parameter is null.
        /// </exception>
        public ProjectController(IUserSession userSession, IRegionManager regionManager, IUnityContainer container)
        {
            // Each dependency must be non-null; the rest of the constructor dereferences all
            // three.
            Contract.Requires<ArgumentNullException>(userSession != null, "userSession is null.");
            Contract.Requires<ArgumentNullException>(regionManager != null, "regionManager is null.");
            Contract.Requires<ArgumentNullException>(container != null, "container is null.");

            // Set first so the directory list exists before any command can run.
            projectChildDirectoryNames = new string[] { "Documents", "Images" };

            this.userSession = userSession;
            this.regionManager = regionManager;
            this.container = container;

            // Resolved once here, so the container must already have IShell and IEventAggregator
            // registered when this controller is built.
            shell = this.container.Resolve<UI.IShell>();
            eventAggregator = this.container.Resolve<IEventAggregator>();
            
            // Keeps command states in step when any component, not only this controller, changes
            // the session's current project.
            this.userSession.CurrentProjectChanged += UserSession_CurrentProjectChanged;

            // Open and New use can-execute methods that always return true, so they stay enabled
            // even without a project.
            OpenProjectCommand = new DelegateCommand(OpenProjectCommandExecute, OpenProjectCommandCanExecute);

            // Has no can-execute of its own; its execute method checks OpenProjectCommand instead.
            OpenProjectWithFileNameCommand = new DelegateCommand<string>(OpenProjectWithFileNameCommandExecute);

            NewProjectCommand = new DelegateCommand(NewProjectCommandExecute, NewProjectCanExecute);

            SaveCurrentProjectCommand = new DelegateCommand(
                SaveCurrentProjectCommandExecute,
                SaveCurrentProjectCommandCanExecute);

            SaveCurrentProjectAsCommand = new DelegateCommand(
                SaveCurrentProjectAsCommandExecute,
                SaveCurrentProjectAsCommandCanExecute);

            // No can-execute, so Exit is always enabled.
            ExitCommand = new DelegateCommand(ExitCommandExecute);

            CloseCurrentProjectCommand = new DelegateCommand(
                CloseCurrentProjectCommandExecute,
                CloseCurrentProjectCommandCanExecute);

            PrintCommand = new DelegateCommand(PrintCommandOnExecute, PrintCommandOnCanExecute);

            PrintPreviewCommand = new DelegateCommand(PrintPreviewCommandOnExecute, PrintPreviewCommandOnCanExecute);

            ExportCommand = new DelegateCommand(ExportCommandOnExecute, ExportCommandOnCanExecute);

            // The parameter supplies the file extension that is passed on to the report service.
            ExportToWordProcessorCommand = new DelegateCommand<ExportCommandParameter>(
                ExportToWordProcessorCommandOnExecute,
                ExportToWordProcessorCommandOnCanExecute);

            ExportToHtmlCommand = new DelegateCommand(ExportToHtmlCommandOnExecute, ExportToHtmlCommandOnCanExecute);
        }

        #endregion Ctors

        #region Public properties

        /// <summary>
        /// Gets the CloseCurrentProject command.
        /// </summary>
        public DelegateCommand CloseCurrentProjectCommand { get; private set; }

        /// <summary>
        /// Gets the ExitCommand command.
        /// </summary>
        public DelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// Gets the Export command.
        /// </summary>
        public DelegateCommand ExportCommand { get; private set; }

        /// <summary>
        /// Gets the ExportToHtml command.
        /// </summary>
        public DelegateCommand ExportToHtmlCommand { get; private set; }

        /// <summary>
        /// Gets the ExportToWordProcessor command.
        /// </summary>
        public DelegateCommand<ExportCommandParameter> ExportToWordProcessorCommand { get; private set; }

        /// <summary>
        /// Gets the NewProject command.
        /// </summary>
        public DelegateCommand NewProjectCommand { get; private set; }

        /// <summary>
        /// Gets the OpenProject command.
        /// </summary>
        public DelegateCommand OpenProjectCommand { get; private set; }

        /// <summary>
        /// Gets the OpenProjectWithFileName command.
        /// </summary>
        public DelegateCommand<string> OpenProjectWithFileNameCommand { get; private set; }

        /// <summary>
        /// Gets the Print command.
        /// </summary>
        public DelegateCommand PrintCommand { get; private set; }

        /// <summary>
        /// Gets the PrintPreview command.
        /// </summary>
        public DelegateCommand PrintPreviewCommand { get; private set; }

        /// <summary>
        /// Gets the SaveCurrentProjectAs command.
        /// </summary>
        public DelegateCommand SaveCurrentProjectAsCommand { get; private set; }

        /// <summary>
        /// Gets the SaveCurrentProject command.
        /// </summary>
        public DelegateCommand SaveCurrentProjectCommand { get; private set; }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Trys the close current document.
        /// </summary>
        /// <returns>
        /// True if successfully closed or saved.
        /// False if document is unsaved, data is invalid or errors occured during closing.
        /// </returns>
        public bool TryCloseCurrentDocument()
        {
            // With no project open there is nothing to close, so callers may go on at once.
            if (userSession.CurrentProject == null)
            {
                return true;
            }

            // Yes (the default button) saves and then closes, No closes without saving, and Cancel
            // keeps the project open.
            var clickedButton = MessageBox.Show(
                ProjectControllerResource.CloseDocumentConfirmationMessage,
                ProjectControllerResource.CloseDocumentConfirmationCaption,
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question,
                MessageBoxResult.Yes);

            if (clickedButton == MessageBoxResult.Yes)
            {
                // A failed save shows its own error and keeps the project open.
                if (!SaveProject(userSession.CurrentProject))
                {
                    return false;
                }
            }
            else if (clickedButton == MessageBoxResult.Cancel)
            {
                return false;
            }

            // Resets the title to the application name alone, then clears the session and hides
            // the project view.
            SetCaption(null);
            userSession.CurrentProject = null;
            HideMainView();

            return true;
        }

        #endregion Public methods

        #region Private methods

        private static void ExportCommandOnExecute()
        {
            // This method is only the stump for the real method.
        }

        /// <summary>
        /// Shows a modal OK box with an exclamation icon under the shared error caption; the
        /// calling command pauses until the box is dismissed.
        /// </summary>
        private static void GiveErrorMessage(string message)
        {
            MessageBox.Show(
                message,
                ProjectControllerResource.ErrorMessageCaption,
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
        }

        private static void GiveOpenProjectErrorMessage(string fileName, string message)
        {
            // The resource string is formatted with the file name as the first placeholder and the
            // reason as the second.
            GiveErrorMessage(string.Format(ProjectControllerResource.CannotOpenFileMessage, fileName, message));
        }

        /// <summary>
        /// Always true, so the CanExecute guard in NewProjectCommandExecute never stops it.
        /// </summary>
        static private bool NewProjectCanExecute() { 
            return true;
        }
        
        /// <summary>
        /// Always true, which also enables OpenProjectWithFileNameCommand because that command
        /// checks this one.
        /// </summary>
        static private bool OpenProjectCommandCanExecute() { 
            return true;
        }
        
        /// <summary>
        /// For a path whose file name without extension is Alpha, the title becomes "Alpha - "
        /// followed by the application name; a null or empty path, or an empty file name, leaves
        /// the application name alone.
        /// </summary>
        static private void SetCaption(string path)
        {
            var title = ProjectControllerResource.ApplicationName;
            if (!string.IsNullOrEmpty(path))
            {
                string fileName = ProjectFileInfo.FromProjectFilePath(path).FileNameWithoutExtension;
                if (!string.IsNullOrEmpty(fileName))
                {
                    title = string.Format(CultureInfo.CurrentCulture, "{0} - {1}", fileName, title);
                }
            }

            // Needs a running Application with a main window and has to run on the UI thread.
            Application.Current.MainWindow.Title = title;
        }

        /// <summary>
        /// Delegates to a dialog service resolved on each call; the save-as caller treats a null
        /// result as a cancelled dialog.
        /// </summary>
        private ProjectFileInfo AskForNewProjectNameAndLocation(ProjectFileInfo current)
        {
            Contract.Requires(current != null, "current is null.");

            var projectLocations = container.Resolve<IRequestNewProjectFileInfoService>();

            return projectLocations.Show(current);
        }

        private bool CloseCurrentProjectCommandCanExecute()
        {
            return (userSession.CurrentProject != null);
        }

        private void CloseCurrentProjectCommandExecute()
        {
            // Calls TryCloseCurrentDocument only when a project is open and ignores its result;
            // UpdateCommands runs either way.
            if (CloseCurrentProjectCommand.CanExecute())
            {
                TryCloseCurrentDocument();
            }

            UpdateCommands();
        }

        /// <summary>
        /// Returns false without touching the disk if the source directory is missing or the
        /// destination directory already exists, so save-as never writes into an existing folder.
        /// Otherwise it creates the destination and copies the listed child folders, overwriting
        /// files of the same name.
        /// </summary>
        private bool CopyReferenceFiles(ProjectFileInfo source, ProjectFileInfo destination)
        {
            Contract.Requires(source != null, "source is null.");
            Contract.Requires(destination != null, "destination is null.");

            bool result;

            // Source
            if (!source.DirectoryInfo.Exists)
            {
                result = false;
            }

            // Destination // #Notchangelogged
            else if (destination.DirectoryInfo.Exists)
            {
                result = false;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // Kopioidaan
                    destination.DirectoryInfo.Create();
                    // Child folders missing in the source are skipped; a source with Documents but
                    // no Images yields a destination holding only Documents.
                    foreach (var directoryName in projectChildDirectoryNames)
                    {
                        var sourceDi = source.GetChildDirectoryInfo(directoryName);
                        if (sourceDi.Exists)
                        {
                            var destinationDi = destination.GetChildDirectoryInfo(directoryName);
                            destinationDi.Create();
                            // EnumerateFiles with no search option lists top-level files only, so
                            // nested folders inside a child directory are not copied.
                            foreach (FileInfo file in sourceDi.EnumerateFiles())
                            {
                                File.Copy(file.FullName, Path.Combine(destinationDi.FullName, file.Name), true);
                            }
                        }
                    }

                    result = true;
                }
                catch
                {
                    try
                    {
                        // Rolls back by deleting the whole partly built destination; a failure
                        // here is swallowed so the method still returns false.
                        destination.DirectoryInfo.Delete(true);
                    }
                    catch
                    {
                        // Ignore
                    }

                    result = false;
                }
                finally
                {
                    // Restores the default cursor whether the copy succeeded or threw.
                    Mouse.OverrideCursor = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Shared enabling rule for Save and Save As: both need an open project with a non-empty
        /// file path.
        /// </summary>
        private bool CurrentProjectIsSetAndHasProjectConnectionString()
        {
            return userSession.CurrentProject != null
                && !string.IsNullOrEmpty(userSession.CurrentProject.ProjectDataConnectionString);
        }

        private void ExitCommandExecute()
        {
            // Exit is abandoned if the user cancels the prompt or the save fails.
            bool closed = TryCloseCurrentDocument();
            if (!closed)
            {
                return;
            }

            // Published before shutdown so subscribers can react while the application is still
            // running.
            eventAggregator.GetEvent<ApplicationClosingEvent>().Publish(CompositeEventArgs.Empty);
            Application.Current.Shutdown();
        }

        private bool ExportCommandOnCanExecute()
        {
            return userSession.CurrentProject != null;
        }

        private bool ExportToHtmlCommandOnCanExecute()
        {
            return userSession.CurrentProject != null;
        }

        private void ExportToHtmlCommandOnExecute()
        {
            // Guards with the print check, which tests the same condition as this command's own
            // can-execute.
            if (PrintCommandOnCanExecute())
            {
                // The report service comes from the project's own service locator, not the
                // application container.
                userSession.CurrentProject.ProjectServiceLocator.GetInstance<ReportService>()
                    .ReportToXhtml(userSession.CurrentProject);
            }
        }

        private bool ExportToWordProcessorCommandOnCanExecute(ExportCommandParameter args)
        {
            return userSession.CurrentProject != null;
        }

        private void ExportToWordProcessorCommandOnExecute(ExportCommandParameter args)
        {
            // When a project is open, args must be non-null, since its FileExtension is read.
            if (ExportToWordProcessorCommandOnCanExecute(args))
            {
                userSession.CurrentProject.ProjectServiceLocator.GetInstance<ReportService>()
                    .ReportToWordProcessor(userSession.CurrentProject, args.FileExtension);
            }
        }

        private void HideMainView()
        {
            shell.MainViewVisible = false;
        }

        private void NewProjectCommandExecute()
        {
            // Always passes, because NewProjectCanExecute returns true.
            if (!NewProjectCommand.CanExecute())
            {
                return;
            }

            if (userSession.CurrentProject != null)
            {
                // An open project must close first; cancelling the prompt or a failed save stops
                // the new-project flow.
                bool closed = TryCloseCurrentDocument();
                if (!closed)
                {
                    return;
                }
            }

            // A null entry means no library was chosen, so nothing is created.
            LibraryCatalogEntry libraryEntry = container.Resolve<ILibrarySelectionService>().Select();

            if (libraryEntry == null)
            {
                return;
            }

            // Luodaan uusi projekti
            var newProjectFileInfo = ProjectFileInfo.FromLocationAndProjectName(
                libraryEntry.ProjectLocation, libraryEntry.Projectname);

            // If the target directory already exists, nothing is created and no message is shown;
            // only the command states are refreshed.
            if (!newProjectFileInfo.DirectoryInfo.Exists)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // Directories are created before the Project exists so the first save has
                    // somewhere to write.
                    newProjectFileInfo.CreateDirectory();
                    Array.ForEach(projectChildDirectoryNames, newProjectFileInfo.CreateChildDirectory);
                    // The session gets the project before its path is set, so the temporary
                    // caption and the view belong to the new project from the start.
                    userSession.CurrentProject = new Project(container) { ChecklistInfo = libraryEntry };
                    SetCaption(ProjectControllerResource.TemporaryNameForNewFile);
                    var project = userSession.CurrentProject;
                    project.ProjectDataConnectionString = newProjectFileInfo.FilePath;
                    // The save result is ignored; a failed save shows its own error and the main
                    // view is still shown. A successful save replaces the temporary caption with
                    // the real file name.
                    SaveProject(userSession.CurrentProject);
                    ShowMainview();
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }

            UpdateCommands();
        }

        private void OpenDocument(string projectFilePath)
        {
            // An empty path, such as from a cancelled file dialog, or a missing file returns
            // silently, without refreshing commands.
            if (string.IsNullOrEmpty(projectFilePath) || !File.Exists(projectFilePath))
            {
                return;
            }

            // The lambda captures the projectFilePath variable, not its value, so after a
            // conversion reassigns that variable it builds a project on the converted file.
            Func<Project> createProject =
                () => new Project(container) { 
                    ProjectDataConnectionString = projectFilePath 
                };

            // Fills the checklist info from the file, then makes the project current, shows it,
            // sets the title and records the path in the recent-files list.
            Action<Project> onSuccessfulRead =
                project =>
                {
                    var versioningService =
                        project.ProjectServiceLocator.GetInstance<IVersioningService>();
                    project.ChecklistInfo = versioningService.GetUsedChecklistInfo();
                    userSession.CurrentProject = project;
                    ShowMainview();
                    SetCaption(projectFilePath);
                    container.Resolve<RecentUsedFilesService>().AddItem(projectFilePath);
                };

            Func<Project, VersionCheckResult> getVersionCheckResult =
                project =>
                {
                    var versioningService =
                        project.ProjectServiceLocator.GetInstance<IVersioningService>();
                    return versioningService.CanOpenFile();
                };

            // Item1 is the file's actual format version, and Item2 is the version this program
            // requires.
            Func<Project, Tuple<int, int>> getVersionNumbers =
                project =>
                {
                    var versioningService =
                        project.ProjectServiceLocator.GetInstance<IVersioningService>();
                    return Tuple.Create(
                        versioningService.ActualProjectFileVersion,
                        versioningService.RequiredProjectFileVersion);
                };

            // Converts the file on disk from the actual to the required version; the result says
            // whether it worked and where the output went.
            Func<Project, ProjectFileConverterResult> performConversion =
                project =>
                {
                    var versionNumbers = getVersionNumbers(project);
                    var conversionService = project.ProjectServiceLocator
                        .GetInstance<IConversionService>();
                    return conversionService.Convert(
                        projectFilePath,
                        versionNumbers.Item1,
                        versionNumbers.Item2);
                };

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Step 2: Create project and retrieve version details
                var uiProject = createProject();
                // When the file neither opens directly nor needs conversion, neither branch runs
                // and no message is shown.
                var versionCheckResult = getVersionCheckResult(uiProject);

                // Step 3a: Perform immediate loading of project if file version is supported by executing version.
                if (versionCheckResult.CanOpen)
                {
                    onSuccessfulRead(uiProject);
                }

                // Step 3b: Perform conversion
                else if (versionCheckResult.ProjectFileNeedsConversion)
                {
                    var result = performConversion(uiProject);
                    // A failed conversion loads nothing and shows no message.
                    if (result.Success)
                    {
                        // Switches to the converted output so the fresh project, the caption and
                        // the recent-files entry all use the new file.
                        projectFilePath = result.OutputFile;
                        onSuccessfulRead(createProject());
                    }
                }
            }
            catch (System.Xml.XmlException)
            {
                // XmlException is caught first because the general Exception handler below would
                // also match it. After a conversion, the message names the converted file.
                GiveOpenProjectErrorMessage(projectFilePath, ProjectControllerResource.FileContainsErrors);
            }
            catch (System.Exception)
            {
                GiveOpenProjectErrorMessage(projectFilePath, ProjectControllerResource.InvalidFormatOrErrors);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            UpdateCommands();
        }

        private void OpenProjectCommandExecute()
        {
            if (!OpenProjectCommand.CanExecute())
            {
                return;
            }

            if (userSession.CurrentProject != null)
            {
                var closed = TryCloseCurrentDocument();
                if (!closed)
                {
                    return;
                }
            }

            // Whatever the dialog returns, including null or empty, is checked inside
            // OpenDocument.
            OpenDocument(FileDialogHelper.GetProjectOpenLocation());
        }

        private void OpenProjectWithFileNameCommandExecute(string path)
        {
            // Checks the Open command's rule rather than its own, as
            // OpenProjectWithFileNameCommand has no can-execute.
            if (!OpenProjectCommand.CanExecute())
            {
                return;
            }

            if (userSession.CurrentProject != null)
            {
                var closed = TryCloseCurrentDocument();
                if (!closed)
                {
                    return;
                }
            }

            OpenDocument(path);
        }

        private bool PrintCommandOnCanExecute()
        {
            return userSession.CurrentProject != null;
        }

        private void PrintCommandOnExecute()
        {
            if (PrintCommandOnCanExecute())
            {
                // The second argument picks the mode: false prints directly, while the preview
                // command passes true.
                userSession.CurrentProject.ProjectServiceLocator.GetInstance<ReportService>()
                    .Print(userSession.CurrentProject, false);
            }
        }

        private bool PrintPreviewCommandOnCanExecute()
        {
            return userSession.CurrentProject != null;
        }

        private void PrintPreviewCommandOnExecute()
        {
            if (PrintPreviewCommandOnCanExecute())
            {
                userSession.CurrentProject.ProjectServiceLocator.GetInstance<ReportService>()
                    .Print(userSession.CurrentProject, true);
            }
        }

        private bool SaveCurrentProjectAsCommandCanExecute()
        {
            return CurrentProjectIsSetAndHasProjectConnectionString();
        }

        private void SaveCurrentProjectAsCommandExecute()
        {
            if (!SaveCurrentProjectAsCommandCanExecute())
            {
                return;
            }

            // Builds the current location from the project's file path so its directories can
            // serve as the copy source.
            ProjectFileInfo current = ProjectFileInfo.FromProjectFilePath(
                userSession.CurrentProject.ProjectDataConnectionString);
            ProjectFileInfo result = AskForNewProjectNameAndLocation(current);
            if (result == null)
            {
                return;
            }

            // Reference files are copied first; only after they succeed does the project point at
            // the new path and save there, so a failed copy leaves it on the old file.
            if (CopyReferenceFiles(current, result))
            {
                userSession.CurrentProject.ProjectDataConnectionString = result.FilePath;
                SaveProject(userSession.CurrentProject);
            }
            else
            {
                GiveErrorMessage(ProjectControllerResource.CopyReferenceFilesError);
            }
        }

        private bool SaveCurrentProjectCommandCanExecute()
        {
            return CurrentProjectIsSetAndHasProjectConnectionString();
        }

        private void SaveCurrentProjectCommandExecute()
        {
            if (!SaveCurrentProjectCommand.CanExecute())
            {
                return;
            }

            SaveProject(userSession.CurrentProject);
        }

        private bool SaveProject(IProject project)
        {
            // The project must be non-null; note that the catch block below reads the session's
            // current project, not this argument.
            Contract.Requires(project != null, "project is null.");

            bool saved = false;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var projectServiceLocator = project.ProjectServiceLocator;
                // Every registered helper gets BeforeCommit before the shared context commits, so
                // pending data can be handed over first.
                var helpers = projectServiceLocator.GetAllInstances<IDataStoreHelper>();

                foreach (var helper in helpers)
                {
                    helper.BeforeCommit();
                }
                // The context is fetched by the named registration ProjectContext from the
                // project's own locator.
                var context = projectServiceLocator.GetInstance<IDataContext>("ProjectContext");
                context.Commit();
                // Set right after the commit, so it stays true even if the caption or recent-files
                // steps below throw.
                saved = true;
                SetCaption(project.ProjectDataConnectionString);

                container.Resolve<RecentUsedFilesService>().AddItem(project.ProjectDataConnectionString);
            }
            catch
            {
                // Any failure, including one in a helper, shows an error naming the session
                // project's file path, and false is returned unless the commit had already
                // finished.
                GiveErrorMessage(
                    string.Format(
                        ProjectControllerResource.CannotSaveFileMessage,
                        userSession.CurrentProject.ProjectDataConnectionString));
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // Runs on both success and failure so the enabled states match the outcome.
            UpdateCommands();
            return saved;
        }

        private void ShowMainview()
        {
            shell.MainViewVisible = true;
        }

        /// <summary>
        /// Re-queries all twelve commands, including Exit and OpenProjectWithFileName, which have
        /// no can-execute method and so always stay enabled.
        /// </summary>
        private void UpdateCommands()
        {
            SaveCurrentProjectCommand.RaiseCanExecuteChanged();
            SaveCurrentProjectAsCommand.RaiseCanExecuteChanged();
            OpenProjectCommand.RaiseCanExecuteChanged();
            OpenProjectWithFileNameCommand.RaiseCanExecuteChanged();
            NewProjectCommand.RaiseCanExecuteChanged();
            CloseCurrentProjectCommand.RaiseCanExecuteChanged();
            PrintCommand.RaiseCanExecuteChanged();
            PrintPreviewCommand.RaiseCanExecuteChanged();
            ExportCommand.RaiseCanExecuteChanged();
            ExportToHtmlCommand.RaiseCanExecuteChanged();
            ExportToWordProcessorCommand.RaiseCanExecuteChanged();
            ExitCommand.RaiseCanExecuteChanged();
        }

        private void UserSession_CurrentProjectChanged(object sender, CurrentProjectChangedEventArgs e)
        {
            // Any change of the session's project, whoever makes it, refreshes every command.
            UpdateCommands();
        }

        #endregion Private methods
    }

}
