/*
 * Sets up the core presentation as a Prism module backed by a Unity container. The constructor
 * registers services, views and navigation items straight away, so they can be resolved before
 * Initialize runs. Initialize then places views into named regions and binds controller commands
 * to the shared MenuManager's items. Last, it checks the license and runs the exit command for any
 * result other than CanContinue.
 */
using System;
using System.Windows;
using Valrozo.ReqMan.Core.Wpf;
using Valrozo.ReqMan.Core.Wpf.Views;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using ViewResources = Valrozo.ReqMan.Core.Wpf.Views.ProductInformationViewResource;

namespace Valrozo.ReqMan.Wpf.Core
{
    public class PresentationModule : IModule
    {
        private readonly IUnityContainer container;
        private readonly IRegionManager regionManager;

        public PresentationModule(IUnityContainer container,
                                  IRegionManager regionManager)
        {
            if (container == null)
                throw new ArgumentNullException("container", "container is null.");

            if (regionManager == null)
                throw new ArgumentNullException("regionManager", "regionManager is null.");

            this.regionManager = regionManager;
            this.container = container;

            // Registration happens at construction, so these types are in the container before
            // Initialize resolves MenuManager, the controllers and the region views.
            RegisterServices(container);
        }

        public void Initialize()
        {
            // Views and menu bindings come first, and the license check runs last.
            RegisterViews();
            RegisterMenuItems();

            var licenseManager = container.Resolve<LicenseManager>();
            // IUserSession is resolved at call time and passed to CheckLicense. After running
            // ExitCommand, Initialize itself returns normally.
            switch (licenseManager.CheckLicense(container.Resolve<IUserSession>()))
            {
                    case CheckLicenseResult.CanContinue:
                    break;
                    default:
                    container.Resolve<IProjectController>().ExitCommand.Execute();
                    break;
            }
        }

        /// <summary>
        /// Each navigation item is registered as a named instance. Its fourth argument is the same
        /// string as a view registration name below, for example "AssessmentView".
        /// </summary>
        private static void RegisterServices(IUnityContainer container)
        {
            container.RegisterInstance("ProductInformationMainNavigationItem",
                                       new MainWorkspaceNavigationItem(
                                           "pack://application:,,,/Valrozo.ReqMan.Core.Wpf;component/source/images/factory-product.png"
                                           , ViewResources.Caption,
                                           ViewResources.Tooltip,
                                           "ProductInformationView",
                                           10));
            container.RegisterInstance("AssessmentMainNavigationItem",
                                       new MainWorkspaceNavigationItem(
                                           "pack://application:,,,/Valrozo.ReqMan.Core.Wpf;component/source/images/checklist.png"
                                           , AssessmentViewResource.Caption,
                                           AssessmentViewResource.Tooltip,
                                           "AssessmentView",
                                           20));

            container.RegisterInstance("ReportOptionsMainNavigationItem",
                                       new MainWorkspaceNavigationItem(
                                           "pack://application:,,,/Valrozo.ReqMan.Core.Wpf;component/source/images/document-properties.png"
                                           , Valrozo.ReqMan.Core.Wpf.Resource.ReportOptionsView.Caption,
                                           Valrozo.ReqMan.Core.Wpf.Resource.ReportOptionsView.Tooltip,
                                           "ReportOptionsView",
                                           40));

            // Registering views as object under a name lets each one be resolved from the
            // container by that name string alone.
            container.RegisterType<object, ProductInformationView>("ProductInformationView");
            container.RegisterType<object, AssessmentView>("AssessmentView");
            container.RegisterType<object, Valrozo.ReqMan.Core.Wpf.ReportOptionsView>("ReportOptionsView");

            // ContainerControlledLifetimeManager makes these singletons, so every resolve of
            // IRequirementMediator, and of MenuManager by its class or its interface, returns the
            // same instance.
            container.RegisterType<IRequirementMediator, RequirementMediator>(new ContainerControlledLifetimeManager());
            container.RegisterType<MenuManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IMenuManager, MenuManager>();

            // Registrations without a lifetime manager use Unity's default, so each resolve
            // creates a new instance.
            container.RegisterType<MainView>();

            container.RegisterType<IAboutForm, About>();
            container.RegisterType<IOptionFormService, OptionFormViewService>();
            container.RegisterType<IRequestNewProjectFileInfoService, RequestNewProjectFileInfoService>();

            container.RegisterType<Valrozo.Document.Repository.ILinkRepository, Valrozo.Document.Repository.LinkRepository>();

            container.RegisterType<ILibrarySelectionService, ChecklistSelectionService>();
        }

        private void RegisterMenuItems()
        {
            // The concrete MenuManager is the one instance the view models get as IMenuManager.
            var menuManager = container.Resolve<MenuManager>();
            menuManager.LinkNewCommand(container.Resolve<ProjectController>().NewProjectCommand);
            menuManager.LinkSaveCommand(container.Resolve<ProjectController>().SaveCurrentProjectCommand);
            menuManager.LinkOpenCommand(container.Resolve<ProjectController>().OpenProjectCommand);
            // The service's own MaximumItems sets how many recent-file buttons MenuManager
            // creates, and the same service supplies the list that fills them.
            menuManager.LinkOpenRecentUsedFileCommand(container.Resolve<ProjectController>().OpenProjectWithFileNameCommand,
                                                      container.Resolve<RecentUsedFilesService>(),
                                                      container.Resolve<RecentUsedFilesService>().MaximumItems);
            menuManager.LinkCloseCommand(container.Resolve<ProjectController>().CloseCurrentProjectCommand);
            menuManager.LinkSaveAsCommand(container.Resolve<ProjectController>().SaveCurrentProjectAsCommand);
            menuManager.LinkExitCommand(container.Resolve<ProjectController>().ExitCommand);
            menuManager.LinkPrintCommand(container.Resolve<ProjectController>().PrintCommand);
            menuManager.LinkPrintPreviewCommand(container.Resolve<ProjectController>().PrintPreviewCommand);
            menuManager.LinkExportCommand(container.Resolve<ProjectController>().ExportCommand);
            // One ExportToWordProcessorCommand backs four menu items. Only the
            // ExportCommandParameter string ("pdf", "docx", "doc", "*") tells the command which
            // item was chosen.
            menuManager.LinkExportToPdfCommand(container.Resolve<ProjectController>().ExportToWordProcessorCommand,
                                               new ExportCommandParameter("pdf"));
            menuManager.LinkExportToWebPageCommand(container.Resolve<ProjectController>().ExportToHtmlCommand);
            menuManager.LinkExportToWord2007Command(container.Resolve<ProjectController>().ExportToWordProcessorCommand,
                                                    new ExportCommandParameter("docx"));
            menuManager.LinkExportToWord972003Command(
                container.Resolve<ProjectController>().ExportToWordProcessorCommand,
                new ExportCommandParameter("doc"));
            menuManager.LinkExportToOtherCommand(container.Resolve<ProjectController>().ExportToWordProcessorCommand,
                                                 new ExportCommandParameter("*"));
            // The application-level commands come from IApplicationController, while the legal
            // notices command comes from LegalNoticesService, which is resolved by its class.
            menuManager.LinkOptionCommand(container.Resolve<IApplicationController>().ShowOptionFormCommand);
            menuManager.LinkLegalNoticesCommand(container.Resolve<LegalNoticesService>().ShowLegalNoticesFormCommand);
            menuManager.LinkRegisterCommand(container.Resolve<IApplicationController>().ShowRegistrationFormCommand);
            menuManager.LinkHelpCommand(container.Resolve<IApplicationController>().ShowHelpCommand);
            menuManager.LinkAboutCommand(container.Resolve<IApplicationController>().ShowAboutWindowCommand);
        }

        /// <summary>
        /// Prism creates and adds a view registered with RegisterViewWithRegion when its named
        /// region appears. OptionsViewTabControl, ProductInformationRegion and AssessmentPanel1
        /// each receive more than one view.
        /// </summary>
        private void RegisterViews()
        {
            regionManager.RegisterViewWithRegion("MainRegion", typeof (MainView));
            regionManager.RegisterViewWithRegion("OptionsViewTabControl", typeof (DisplayOptionsView));
            regionManager.RegisterViewWithRegion("OptionsViewTabControl", typeof (AdvancedOptionsView));
            regionManager.RegisterViewWithRegion("ProductInfoPane", typeof (ProductInformationView));
            regionManager.RegisterViewWithRegion("ProductInformationRegion", typeof (ProductView));
            regionManager.RegisterViewWithRegion("ProductInformationRegion", typeof (ManufacturerView));
            regionManager.RegisterViewWithRegion("ProductInformationRegion", typeof (PersonListView));
            regionManager.RegisterViewWithRegion("RequirementNavigationPane", typeof (RequirementNavigationView));
            regionManager.RegisterViewWithRegion("AssessmentPanel1", typeof (RequirementView));
            regionManager.RegisterViewWithRegion("AssessmentPanel2", typeof (VerdictView));
            regionManager.RegisterViewWithRegion("AssessmentPanel1", typeof (CommentsView));
            regionManager.RegisterViewWithRegion("ReportOptionsPane", typeof (Valrozo.ReqMan.Core.Wpf.ReportOptionsView));
        }
    }
}
