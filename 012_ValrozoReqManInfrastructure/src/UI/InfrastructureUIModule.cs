/*
 * Prism module that fills the Unity container with the UI infrastructure in its constructor, so
 * the registrations exist as soon as Prism creates the module. Services meant to be shared use
 * container-controlled lifetimes, while forms and dialog services are built fresh on each resolve.
 * The license and evaluation models get fixed constructor arguments, some of which are resolved or
 * read while this constructor is running.
 */
namespace Valrozo.ReqMan.Infrastructure.UI {
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Unity.Injection;
    using Unity.Lifetime;
    using Valrozo.ReqMan.Infrastructure.UI.Views;
    using Valrozo.ReqMan.Infrastructure.UI.Resources;

    public class InfrastructureUIModule : IModule {
        public InfrastructureUIModule(IUnityContainer container) {
            RegisterServices(container);
        }

        /// <summary>
        /// Initialize has nothing left to do, because all registration already happened in the
        /// constructor.
        /// </summary>
        public void Initialize() {
        }

        private static void RegisterServices(IUnityContainer container) {
            container.RegisterType<IApplicationController, ApplicationController>(new ContainerControlledLifetimeManager());

            // The one controller is resolved both by its interface and by its class.
            container.RegisterType<ProjectController>(new ContainerControlledLifetimeManager());
            container.RegisterType<IProjectController, ProjectController>();
            container.RegisterType<ILoggerService, WPFLoggerService>(new ContainerControlledLifetimeManager());
            // With no lifetime manager, these dialog and wait services are created anew on every
            // resolve.
            container.RegisterType<IMessageBoxService, WPFMessageBoxService>();
            container.RegisterType<IOpenFileService, WPFOpenFileService>();
            container.RegisterType<ISaveFileService, WPFSaveFileService>();
            container.RegisterType<IWaitService, WPFWaitService>();
            container.RegisterType<IPrintDialogService, WPFPrintDialogService>(new ContainerControlledLifetimeManager());

            // The InjectionConstructor arguments are evaluated now, at registration time.
            // IUserSession must already be registered before this module is constructed, or this
            // Resolve call throws.
            container.RegisterType<RegistrationFormModel>(
                new ContainerControlledLifetimeManager(),
                new InjectionConstructor(
                    container.Resolve<IUserSession>(),
                    PathHelper.LicenseFilePath,
                    //ReqWorks license
                    InfrastructureUIModuleResource.PublicKey));
            // These literal arguments must match the order and types of an EvaluationFormModel
            // constructor; a mismatch fails only when the type is first resolved.
            container.RegisterType<EvaluationFormModel>(
                new ContainerControlledLifetimeManager(),
                new InjectionConstructor("ReqWorks",
                    InfrastructureUIModuleResource.ReqWorksUrl,
                    "<EVALUATION_SECRET>",
                    false,
                    30,
                    60));
            // Forms are transient, so each resolve yields a new window. This matters because a
            // closed WPF window cannot be shown again.
            container.RegisterType<EvaluationForm>();
            container.RegisterType<RegistrationForm>();
            container.RegisterType<LicenseManager>(
                new ContainerControlledLifetimeManager(),
                new InjectionConstructor(
                    container.Resolve<IUnityContainer>(),
                    PathHelper.LicenseFilePath,
                    //ReqWorks license
                    InfrastructureUIModuleResource.PublicKey));
        }
    }
}
