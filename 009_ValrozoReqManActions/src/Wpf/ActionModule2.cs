/*
 * A Prism module that plugs the action list into reporting and into the AssessmentPanel2 region.
 * Initialize registers the report data provider and the reporter plugin under names, so they sit
 * alongside other named registrations of the same interfaces. It then gives the region a factory
 * delegate instead of a view type. Whenever the region requests the view, the delegate resolves an
 * ActionListView and connects its view model to the requirement mediator before handing the view
 * over.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Valrozo.ReqMan.Core.Wpf.Views;
using Valrozo.ReqMan.Reporting;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Actions.Wpf
{
    public class ActionModule2 : Microsoft.Practices.Prism.Modularity.IModule
    {
        private readonly IUnityContainer container;

        private readonly IRegionManager regionManager;

        public ActionModule2(IUnityContainer container, Microsoft.Practices.Prism.Regions.IRegionManager regionManager)
        {
            Contract.Requires(!(container == null), "container is null.");
            Contract.Requires(!(regionManager == null), "regionManager is null.");
            this.container = container;
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            this.container.RegisterType<IReportDataProvider, ActionListReportDataProvider>("ActionListReportDataProvider", new Unity.Injection.InjectionMember[0]);
            this.container.RegisterType<IReporterPlugin, ActionListReporterPlugin>("ActionListReporterPlugin", new Unity.Injection.InjectionMember[0]);
            RegionManagerExtensions.RegisterViewWithRegion(this.regionManager, "AssessmentPanel2", delegate
            {
                ActionListView actionListView = this.container.Resolve<ActionListView>(new Unity.Resolution.ResolverOverride[0]);
                // The DataContext must be an ActionListViewModel once resolution has finished,
                // because the next line calls TrackActiveRequirement on it without a null check.
                ActionListViewModel actionListViewModel = actionListView.DataContext as ActionListViewModel;
                actionListViewModel.TrackActiveRequirement(this.container.Resolve<IRequirementMediator>(new Unity.Resolution.ResolverOverride[0]));
                return actionListView;
            });
        }
    }
}
