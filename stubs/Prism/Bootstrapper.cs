// Stand-in for Prism 4 (Microsoft.Practices.Prism.Bootstrapper): the start-up sequence of a Prism
// application, its module catalog, its shell and the initialisation of its modules.
namespace Microsoft.Practices.Prism
{
    using System.Windows;
    using System.Windows.Controls;
    using CommonServiceLocator;
    using Microsoft.Practices.Prism.Modularity;
    using Microsoft.Practices.Prism.Regions;

    public abstract class Bootstrapper
    {
        protected ModuleCatalog ModuleCatalog { get; set; }

        protected DependencyObject Shell { get; set; }

        public void Run()
        {
            Run(true);
        }

        public abstract void Run(bool runWithDefaultConfiguration);

        protected virtual ModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var regionAdapterMappings = ServiceLocator.Current.GetInstance<RegionAdapterMappings>();
            regionAdapterMappings.RegisterMapping(typeof(ContentControl), ServiceLocator.Current.GetInstance<ContentControlRegionAdapter>());
            regionAdapterMappings.RegisterMapping(typeof(ItemsControl), ServiceLocator.Current.GetInstance<ItemsControlRegionAdapter>());
            return regionAdapterMappings;
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        /// <summary>
        /// Each module is created through the service locator, in the catalog's initialisation
        /// order, and initialised before the next is created.
        /// </summary>
        protected virtual void InitializeModules()
        {
            foreach (ModuleInfo moduleInfo in ModuleCatalog.GetModulesInInitializationOrder())
            {
                var module = (IModule)ServiceLocator.Current.GetInstance(moduleInfo.ModuleType);
                module.Initialize();
            }
        }
    }
}
