/*
 * Starts the WPF application on Prism with a Unity container. The base Run calls the overridden
 * steps in a fixed order: container registration, module catalog, region adapters, shell creation
 * and shell initialization. Later steps resolve what earlier ones registered, such as the
 * singleton shell and the settings objects that decide UI language, render mode and full-screen
 * start. Only after the shell is shown and the whole sequence has finished are the command-line
 * arguments turned into project-open commands.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using DXPrismIntegration;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;
using Valrozo.Infrastructure;
using Valrozo.Process;
using Valrozo.ReqMan.Actions.Model;
using Valrozo.ReqMan.Actions.Wpf;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.Repositories;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;
using Valrozo.ReqMan.References.Repositories;
using Valrozo.ReqMan.References.Wpf;
using Valrozo.ReqMan.Reporting;
using Valrozo.ReqMan.Wpf.Core;

namespace Valrozo.ReqMan.App.Wpf {
    class Bootstrapper : UnityBootstrapper {
        /// <summary>
        /// May be null when the default constructor argument is used; it is handed to the parser
        /// unchanged.
        /// </summary>
        private string[] commandLineArguments;


        public Bootstrapper(string[] commandLineArguments = null) {
            this.commandLineArguments = commandLineArguments;
        }

        /// <summary>
        /// Command-line handling waits until base.Run has finished, so the container, the loaded
        /// modules and the visible shell all exist before a project is opened.
        /// </summary>
        public override void Run(bool runWithDefaultConfiguration) {
            base.Run(runWithDefaultConfiguration);

            ExecuteCommandLineArguments();
        }

        protected override void ConfigureContainer() {
            base.ConfigureContainer();

            // The container-controlled lifetime makes the shell a singleton, so CreateShell and
            // any later resolution get the same Shell object.
            Container.RegisterType<IShell, Shell>(new ContainerControlledLifetimeManager());
            // The build version is read from the running assembly, so it follows that assembly's
            // version number rather than being fixed here.
            var applicationInformation = new ApplicationInformation()
                                             {
                                                 ApplicationId = "6c4857a9-a049-42bb-b6d9-c3597f9df509",
                                                 ApplicationName = "ReqWorks",
                                                 ProjectFileVersionNumber = 4,
                                                 ApplicationBuild =
                                                     new BuildVersion(System.Reflection.Assembly.GetExecutingAssembly().
                                                                          GetName().Version)
                                             };
            Container.RegisterInstance(applicationInformation);

            // Without a lifetime manager Unity uses its transient default: each resolve creates a
            // new task builder or task manager.
            Container.RegisterType<ITaskBuilder, UnityTaskBuilder>();
            Container.RegisterType<ITaskManager, TaskManager>();

            Container.RegisterType<IFileSystemProxy, FileSystemProxy>(new ContainerControlledLifetimeManager());
            // The settings path is registered as a named string, so only a dependency that asks
            // for the name "SettingsPath" receives it.
            Container.RegisterInstance("SettingsPath", PathHelper.SettingsPath, new ContainerControlledLifetimeManager());
            Container.RegisterType<ISettingsFileProvider, SettingsFileProvider>(new ContainerControlledLifetimeManager());

        }

        /// <summary>
        /// Dependencies are given by module name, and Prism loads modules in dependency order, not
        /// add order; ActionModule1 may therefore name ActionModelModule even though that module is
        /// added later. A misspelled name or a dependency cycle makes module loading fail.
        /// </summary>
        protected override void ConfigureModuleCatalog() {
            var catalog = new ModuleCatalog();
            catalog.AddModule(typeof(InfrastructureModule));
            catalog.AddModule(typeof(InfrastructureUIModule));
            catalog.AddModule(typeof(RepositoryModule), "InfrastructureModule");
            catalog.AddModule(typeof(ActionModule1), "InfrastructureUIModule", "ActionModelModule");
            catalog.AddModule(typeof(PresentationModule), 
                              "InfrastructureModule", "RepositoryModule", "ActionModule1", "ReferencesModule1");
            catalog.AddModule(typeof(ActionModelModule));
            catalog.AddModule(typeof(ActionModule2), "InfrastructureUIModule", "ActionModelModule");
            catalog.AddModule(typeof(ReferencesModule1), "InfrastructureUIModule", "ReferencesModelModule");
            catalog.AddModule(typeof(ReferencesModelModule));
            catalog.AddModule(typeof(ReferencesModule2), "InfrastructureUIModule", "ReferencesModelModule");
            catalog.AddModule(typeof(ReportingModule), "InfrastructureModule");

            ModuleCatalog = catalog;
        }

        protected override RegionAdapterMappings ConfigureRegionAdapterMappings() {
            RegionAdapterMappings regionAdapterMappings = base.ConfigureRegionAdapterMappings();
            // These mappings let regions be declared on DevExpress bar and docking controls, which
            // the default adapters do not handle.
            regionAdapterMappings.RegisterMapping(typeof(DevExpress.Xpf.Bars.BarManager),
                                                  Container.TryResolve<DXBarManagerAdapter>());

            regionAdapterMappings.RegisterMapping(typeof(DevExpress.Xpf.Docking.DockLayoutManager),
                                                  Container.TryResolve<DXDockLayoutManagerAdapter>());
            return regionAdapterMappings;
        }

        protected override DependencyObject CreateShell() {
            // The UI culture is set before the shell is resolved, so culture-dependent resources
            // read while building the shell use the chosen language.
            SetGuiLanguage();
            return Container.Resolve<IShell>() as DependencyObject;
        }

        protected override void InitializeShell() {
            base.InitializeShell();

            // The cast holds because IShell is registered to Shell in ConfigureContainer; mapping
            // IShell to another type would make it throw.
            var shell = (Shell)Shell;
            SetPerformanceSettings(shell);
            SetShellDisplaySettings(shell);

            ThemeManager.ApplicationThemeName = "Office2007Blue";
            Application.Current.MainWindow = shell;
            Application.Current.MainWindow.Show();
        }

        private void ExecuteCommandLineArguments() {
            var commandLineArgumentsParser = new CommandLineArgumentsParser(commandLineArguments);
            // With no parsed arguments nothing is resolved, and no project is opened.
            if (commandLineArgumentsParser.Count <= 0) return;

            // The command's Execute becomes the callback the processor calls with each file name
            // to open.
            DelegateCommand<string> openProjectWithFileNameCommand = Container.Resolve<IProjectController>().OpenProjectWithFileNameCommand;
            var commandLineArgumentsProcessor = new CommandLineArgumentsProcessor(commandLineArgumentsParser,
                                                    openProjectWithFileNameCommand.Execute);
            // A missing argument or file is told to the user rather than dropped.
            commandLineArgumentsProcessor.CommandLineError +=
                (sender, e) => Container.Resolve<IMessageBoxService>().ShowError(e.ErrorMessage);
            // The error handler is attached before execution so that failures raised during it
            // reach the message box.
            commandLineArgumentsProcessor.ExecuteCommandLineCommands();

        }

        private void SetGuiLanguage() {
            var languageSettings = Container.Resolve<LanguageSettings>();
            // GuiLanguage must be a culture name that CultureInfo accepts, otherwise the
            // constructor throws and shell creation stops.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(languageSettings.GuiLanguage);
        }

        private void SetPerformanceSettings(Shell shell) {
            Contract.Requires(shell != null, "shell is null.");

            var performanceSettings = Container.Resolve<PerformanceSettings>();
            // ProcessRenderMode applies to the whole process, not just this window.
            if (performanceSettings.ForceSoftwareRendering) {
                RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
            }
            if (performanceSettings.ApplyUIAutomationWorkaround) {
                shell.ApplyUIAutomationWorkaround();
            }
        }

        private void SetShellDisplaySettings(Shell shell) {
            Contract.Requires(shell != null, "shell is null.");

            var displaySettings = Container.Resolve<DisplaySettings>();
            // Only a flag is set here; the shell acts on it itself.
            shell.ShowFullScreenOnStartup = displaySettings.FullscreenAtStart;
        }
    }
}
