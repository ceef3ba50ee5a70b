// Stand-in for Prism 4 (Microsoft.Practices.Prism.Regions): the views registered with a region
// name, created and added to the region when it appears (or at once if it is already there).
namespace Microsoft.Practices.Prism.Regions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class RegionViewRegistry
    {
        private readonly List<KeyValuePair<string, Func<object>>> registrations = new List<KeyValuePair<string, Func<object>>>();

        /// <summary>
        /// This stub holds the handlers by strong reference, so each region that subscribes stays
        /// alive with the registry; Prism keeps these handlers weakly.
        /// </summary>
        public event EventHandler<ViewRegisteredEventArgs> ContentRegistered;

        public void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            if (getContentDelegate == null)
            {
                throw new ArgumentNullException("getContentDelegate");
            }

            registrations.Add(new KeyValuePair<string, Func<object>>(regionName, getContentDelegate));
            EventHandler<ViewRegisteredEventArgs> handler = ContentRegistered;
            if (handler != null)
            {
                handler(this, new ViewRegisteredEventArgs(regionName, getContentDelegate));
            }
        }

        public IEnumerable<object> GetContents(string regionName)
        {
            var matching = registrations.Where(registration => registration.Key == regionName).ToList();
            return matching.Select(registration => registration.Value()).ToList();
        }
    }

    public class ViewRegisteredEventArgs : EventArgs
    {
        public ViewRegisteredEventArgs(string regionName, Func<object> getView)
        {
            RegionName = regionName;
            GetView = getView;
        }

        public string RegionName { get; private set; }

        public Func<object> GetView { get; private set; }
    }
}
