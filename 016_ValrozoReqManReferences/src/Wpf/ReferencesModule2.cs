/*
 * Prism module that registers reference reporting types and views when initialized. Initialize
 * adds a report data provider and a reporter plugin to the Unity container under fixed names, and
 * adds two view factories to the "AssessmentPanel2" region. Each factory resolves its list view,
 * takes the view model from the view's DataContext, and starts it tracking the container's
 * IRequirementMediator before returning the view. An image options view is also registered for the
 * options tab region.
 */
using System.Diagnostics.Contracts;
using Valrozo.ReqMan.Core.Wpf.Views;
using Valrozo.ReqMan.Reporting;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
namespace Valrozo.ReqMan.References.Wpf
{
    public class ReferencesModule2 : IModule
    {
        public ReferencesModule2(
            IUnityContainer container,
            IRegionManager regionManager)
        {
            Contract.Requires(container != null, "container is null.");
            Contract.Requires(regionManager != null, "regionManager is null.");

            this.container = container;
            this.regionManager = regionManager;
        }
        readonly IUnityContainer container;
        readonly IRegionManager regionManager;
        public void Initialize()
        {
            // The names make these registrations distinct, so they can sit beside other
            // implementations of the same interfaces.
            container.RegisterType<IReportDataProvider, ReferenceReportDataProvider>("ReferenceListReportDataProvider");
            container.RegisterType<IReporterPlugin, ReferenceReporterPlugin>("ReferenceListReporterPlugin");

            regionManager.RegisterViewWithRegion("AssessmentPanel2",
                delegate
                {
                    // The resolved view's DataContext must be a DocumentReferenceListViewModel,
                    // since the result of the as-cast is used without a null check.
                    var view = container.Resolve<DocumentReferenceListView>();
                    var viewModel = view.DataContext as DocumentReferenceListViewModel;
                    viewModel.TrackActiveRequirement(container.Resolve<IRequirementMediator>());
                    return view;
                });

            regionManager.RegisterViewWithRegion("AssessmentPanel2",
                delegate
                {
                    // The image list gets the same mediator setup as the document list.
                    var view = container.Resolve<ImageReferenceListView>();
                    var viewModel = view.DataContext as ImageReferenceListViewModel;
                    viewModel.TrackActiveRequirement(container.Resolve<IRequirementMediator>());
                    return view;
                });

            regionManager.RegisterViewWithRegion("OptionsViewTabControl", typeof(ImageOptionsView));
        }
    }
}
