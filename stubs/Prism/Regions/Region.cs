// Stand-in for Prism 4 (Microsoft.Practices.Prism.Regions): a named place in the user interface
// holding views, of which the active ones are shown by the control the region sits on.
namespace Microsoft.Practices.Prism.Regions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using CommonServiceLocator;

    public class Region
    {
        private readonly bool singleActive;

        /// <summary>
        /// In a single-active region (on a content control) one view shows at a time and the
        /// first view added becomes active; otherwise every view added is active.
        /// </summary>
        public Region(bool singleActive = false)
        {
            this.singleActive = singleActive;
            Views = new ObservableCollection<object>();
            ActiveViews = new ObservableCollection<object>();
        }

        public string Name { get; set; }

        public ObservableCollection<object> Views { get; private set; }

        public ObservableCollection<object> ActiveViews { get; private set; }

        public void Add(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            if (Views.Contains(view))
            {
                throw new InvalidOperationException(string.Format("The view is already in region '{0}'.", Name));
            }

            Views.Add(view);
            if (!singleActive || ActiveViews.Count == 0)
            {
                Activate(view);
            }
        }

        public void Remove(object view)
        {
            ActiveViews.Remove(view);
            Views.Remove(view);
        }

        public void Activate(object view)
        {
            if (!Views.Contains(view))
            {
                throw new ArgumentException(string.Format("The view is not in region '{0}'.", Name), "view");
            }

            if (singleActive)
            {
                foreach (object activeView in ActiveViews.Where(activeView => activeView != view).ToList())
                {
                    ActiveViews.Remove(activeView);
                }
            }

            if (!ActiveViews.Contains(view))
            {
                ActiveViews.Add(view);
            }
        }

        /// <summary>
        /// Activates the view named by the target: a view of the region whose type has that name,
        /// or else a new one resolved from the service locator under that name and added.
        /// </summary>
        public void RequestNavigate(Uri target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            string viewName = target.OriginalString.Split('?')[0];
            object view = Views.FirstOrDefault(candidate => candidate.GetType().Name == viewName || candidate.GetType().FullName == viewName);
            if (view == null)
            {
                view = ServiceLocator.Current.GetInstance<object>(viewName);
                Add(view);
            }

            Activate(view);
        }
    }

    /// <summary>
    /// Looking a region up first creates the regions whose controls have meanwhile found their
    /// region manager.
    /// </summary>
    public class RegionCollection
    {
        private readonly Dictionary<string, Region> regions = new Dictionary<string, Region>();

        public Region this[string regionName]
        {
            get
            {
                RegionManager.UpdateRegions();
                Region region;
                if (!regions.TryGetValue(regionName, out region))
                {
                    throw new KeyNotFoundException(string.Format("The region manager does not contain the region '{0}'.", regionName));
                }

                return region;
            }
        }

        public bool ContainsRegionWithName(string regionName)
        {
            RegionManager.UpdateRegions();
            return regions.ContainsKey(regionName);
        }

        /// <summary>
        /// A region added under the name of another takes its place.
        /// </summary>
        public void Add(Region region)
        {
            regions[region.Name] = region;
        }

        public bool Remove(string regionName)
        {
            return regions.Remove(regionName);
        }
    }
}
