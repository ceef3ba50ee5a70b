// Stand-in for Prism 4 (Microsoft.Practices.Prism.Regions): the region manager holding the named
// regions, the RegionName attached property that creates a region on the control it is set on,
// and the extension methods that put views into regions.
namespace Microsoft.Practices.Prism.Regions
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using CommonServiceLocator;

    public interface IRegionManager
    {
        RegionCollection Regions { get; }
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        /// <summary>
        /// Set on the shell; the elements below it inherit it and create their regions in it.
        /// </summary>
        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        private static readonly DependencyProperty RegionProperty = DependencyProperty.RegisterAttached(
            "Region", typeof(Region), typeof(RegionManager));

        private static readonly List<WeakReference> elementsWaitingForRegionManager = new List<WeakReference>();

        public RegionManager()
        {
            Regions = new RegionCollection();
        }

        public RegionCollection Regions { get; private set; }

        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        public static IRegionManager GetRegionManager(DependencyObject element)
        {
            return (IRegionManager)element.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject element, IRegionManager value)
        {
            element.SetValue(RegionManagerProperty, value);
        }

        /// <summary>
        /// Creates the regions whose elements have found their region manager since their name was
        /// set.
        /// </summary>
        public static void UpdateRegions()
        {
            foreach (WeakReference reference in elementsWaitingForRegionManager.ToArray())
            {
                var element = (DependencyObject)reference.Target;
                if (element == null || TryCreateRegion(element, GetRegionManager(element)))
                {
                    elementsWaitingForRegionManager.Remove(reference);
                }
            }
        }

        private static void OnRegionNameChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(element) || TryCreateRegion(element, GetRegionManager(element)))
            {
                return;
            }

            elementsWaitingForRegionManager.Add(new WeakReference(element));
            var frameworkElement = element as FrameworkElement;
            if (frameworkElement != null)
            {
                // A loaded element that has no region manager of its own (in a window of its own)
                // joins the application's region manager.
                frameworkElement.Loaded += (sender, args) => TryCreateRegion(
                    frameworkElement, GetRegionManager(frameworkElement) ?? ServiceLocator.Current.GetInstance<IRegionManager>());
            }
        }

        /// <summary>
        /// The region is created once per element, through the adapter mapped to the element's
        /// type, and filled with the views registered under its name (and those registered
        /// later); it is added to the region manager the element finds, in place of a region of
        /// the same name.
        /// </summary>
        private static bool TryCreateRegion(DependencyObject element, IRegionManager regionManager)
        {
            if (regionManager == null)
            {
                return false;
            }

            var region = (Region)element.GetValue(RegionProperty);
            if (region == null)
            {
                string regionName = GetRegionName(element);
                region = ServiceLocator.Current.GetInstance<RegionAdapterMappings>().GetMapping(element.GetType()).Initialize(element, regionName);
                element.SetValue(RegionProperty, region);

                var registry = ServiceLocator.Current.GetInstance<RegionViewRegistry>();
                foreach (object view in registry.GetContents(regionName))
                {
                    region.Add(view);
                }

                registry.ContentRegistered += (sender, e) =>
                    {
                        if (e.RegionName == regionName)
                        {
                            region.Add(e.GetView());
                        }
                    };
            }

            regionManager.Regions.Add(region);
            return true;
        }
    }

    public static class RegionManagerExtensions
    {
        public static IRegionManager RegisterViewWithRegion(this IRegionManager regionManager, string regionName, Type viewType)
        {
            if (viewType == null)
            {
                throw new ArgumentNullException("viewType");
            }

            return regionManager.RegisterViewWithRegion(regionName, () => ServiceLocator.Current.GetInstance(viewType));
        }

        public static IRegionManager RegisterViewWithRegion(this IRegionManager regionManager, string regionName, Func<object> getContentDelegate)
        {
            ServiceLocator.Current.GetInstance<RegionViewRegistry>().RegisterViewWithRegion(regionName, getContentDelegate);
            return regionManager;
        }

        public static IRegionManager AddToRegion(this IRegionManager regionManager, string regionName, object view)
        {
            regionManager.Regions[regionName].Add(view);
            return regionManager;
        }

        public static void RequestNavigate(this IRegionManager regionManager, string regionName, Uri source)
        {
            regionManager.Regions[regionName].RequestNavigate(source);
        }
    }
}
