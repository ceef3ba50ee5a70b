// Stand-in for Prism 4 (Microsoft.Practices.Prism.UnityExtensions): the bootstrapper that builds
// a Unity container, registers Prism's services in it and runs the start-up sequence.
namespace Microsoft.Practices.Prism.UnityExtensions
{
    using CommonServiceLocator;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Unity;
    using Unity.Lifetime;

    public abstract class UnityBootstrapper : Bootstrapper
    {
        private bool useDefaultConfiguration = true;

        public IUnityContainer Container { get; protected set; }

        /// <summary>
        /// The module catalog is configured before the container is built, so the catalog that
        /// ConfigureModuleCatalog puts in place is the one registered and initialised. The shell
        /// gets the region manager, so the regions declared in it are created, before it is
        /// initialised; the modules are initialised last.
        /// </summary>
        public override void Run(bool runWithDefaultConfiguration)
        {
            useDefaultConfiguration = runWithDefaultConfiguration;

            ModuleCatalog = CreateModuleCatalog();
            ConfigureModuleCatalog();

            Container = CreateContainer();
            ConfigureContainer();
            ConfigureServiceLocator();
            ConfigureRegionAdapterMappings();

            Shell = CreateShell();
            if (Shell != null)
            {
                RegionManager.SetRegionManager(Shell, Container.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
                InitializeShell();
            }

            InitializeModules();
        }

        protected virtual IUnityContainer CreateContainer()
        {
            return new UnityContainer();
        }

        /// <summary>
        /// Registers the module catalog and, with the default configuration, one instance each of
        /// the service locator, event aggregator, region manager, region view registry and region
        /// adapter mappings.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance(ModuleCatalog);
            if (!useDefaultConfiguration)
            {
                return;
            }

            Container.RegisterType<IServiceLocator, UnityServiceLocator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<RegionViewRegistry>(new ContainerControlledLifetimeManager());
            Container.RegisterType<RegionAdapterMappings>(new ContainerControlledLifetimeManager());
        }

        protected virtual void ConfigureServiceLocator()
        {
            IUnityContainer container = Container;
            ServiceLocator.SetLocatorProvider(() => container.Resolve<IServiceLocator>());
        }
    }
}
