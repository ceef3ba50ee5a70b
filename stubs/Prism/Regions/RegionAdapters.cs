// Stand-in for Prism 4 (Microsoft.Practices.Prism.Regions): adapters that create a region on a
// control and show the region's views in it, and the mapping from control types to adapters.
namespace Microsoft.Practices.Prism.Regions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Data;

    public interface IRegionAdapter
    {
        Region Initialize(object regionTarget, string regionName);
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        public Region Initialize(object regionTarget, string regionName)
        {
            var target = regionTarget as T;
            if (target == null)
            {
                throw new InvalidOperationException(string.Format("The region '{0}' needs a {1}.", regionName, typeof(T).Name));
            }

            Region region = CreateRegion();
            region.Name = regionName;
            // Only Adapt runs between creating and returning the region; Prism's Initialize goes
            // on to attach the region behaviours, so no behaviours come with a region made here.
            Adapt(region, target);
            return region;
        }

        protected abstract Region CreateRegion();

        protected abstract void Adapt(Region region, T regionTarget);
    }

    /// <summary>
    /// The content control shows the region's one active view.
    /// </summary>
    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        protected override Region CreateRegion()
        {
            return new Region(true);
        }

        protected override void Adapt(Region region, ContentControl regionTarget)
        {
            if (regionTarget.Content != null || BindingOperations.IsDataBound(regionTarget, ContentControl.ContentProperty))
            {
                throw new InvalidOperationException(string.Format("The content of the control of region '{0}' is already set.", region.Name));
            }

            region.ActiveViews.CollectionChanged += (sender, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
        }
    }

    /// <summary>
    /// The items control shows every view of the region.
    /// </summary>
    public class ItemsControlRegionAdapter : RegionAdapterBase<ItemsControl>
    {
        protected override Region CreateRegion()
        {
            return new Region();
        }

        protected override void Adapt(Region region, ItemsControl regionTarget)
        {
            if (regionTarget.Items.Count > 0 || regionTarget.ItemsSource != null)
            {
                throw new InvalidOperationException(string.Format("The items of the control of region '{0}' are already set.", region.Name));
            }

            regionTarget.ItemsSource = region.Views;
        }
    }

    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            if (controlType == null || adapter == null)
            {
                throw new ArgumentNullException(controlType == null ? "controlType" : "adapter");
            }

            if (mappings.ContainsKey(controlType))
            {
                throw new InvalidOperationException(string.Format("A region adapter for {0} is already registered.", controlType.Name));
            }

            mappings.Add(controlType, adapter);
        }

        /// <summary>
        /// The adapter of the control's own type or, failing that, of its nearest base type.
        /// </summary>
        public IRegionAdapter GetMapping(Type controlType)
        {
            for (Type type = controlType; type != null; type = type.BaseType)
            {
                IRegionAdapter adapter;
                if (mappings.TryGetValue(type, out adapter))
                {
                    return adapter;
                }
            }

            throw new KeyNotFoundException(string.Format("No region adapter is registered for {0}.", controlType.Name));
        }
    }
}
