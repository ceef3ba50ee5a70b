// Stand-in for DevExpress's Prism integration (DXPrismIntegration): region adapters for the bar
// manager (the region's bars and bar items join the manager's) and the docking layout manager
// (the region's views are its panels).
namespace DXPrismIntegration
{
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Docking;
    using Microsoft.Practices.Prism.Regions;

    public class DXBarManagerAdapter : RegionAdapterBase<BarManager>
    {
        protected override Region CreateRegion()
        {
            return new Region();
        }

        protected override void Adapt(Region region, BarManager regionTarget)
        {
            region.Views.CollectionChanged += (sender, e) =>
                {
                    foreach (object view in e.OldItems ?? new object[0])
                    {
                        regionTarget.Bars.Remove(view as Bar);
                        regionTarget.Items.Remove(view as BarItem);
                    }

                    foreach (object view in e.NewItems ?? new object[0])
                    {
                        if (view is Bar)
                        {
                            regionTarget.Bars.Add((Bar)view);
                        }
                        else if (view is BarItem)
                        {
                            regionTarget.Items.Add((BarItem)view);
                        }
                    }
                };
        }
    }

    public class DXDockLayoutManagerAdapter : ItemsControlRegionAdapter
    {
    }
}
