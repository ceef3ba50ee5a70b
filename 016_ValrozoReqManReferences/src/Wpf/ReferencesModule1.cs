/*
 * Wires up the document and image reference screens when the module loads. Initialize sets up
 * documents first, then images, and each step does three things with the two injected services. It
 * registers a container view under a string key, attaches a list view to a named region, and
 * registers a navigation item that points at that same key.
 */
using System.Diagnostics.Contracts;
using Valrozo.ReqMan.Infrastructure.UI;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Valrozo.ReqMan.References.Wpf
{
    public class ReferencesModule1 : IModule
    {
        private readonly IUnityContainer container;
        private readonly IRegionManager regionManager;

        public ReferencesModule1(
            IUnityContainer container,
            IRegionManager regionManager)
        {
            // Initialize uses both services without checking them, so each one is required to be
            // non-null when the module is built.
            Contract.Requires(container != null, "container is null.");
            Contract.Requires(regionManager != null, "regionManager is null.");

            this.container = container;
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            InitializeDocumentReferences();

            InitializeImageReferences();
        }

        private void InitializeDocumentReferences()
        {
            // Because the view is registered as object under a name, it can be resolved by that
            // string alone. The name has to match the target key passed to the navigation item
            // below, or navigation will not find the view.
            container.RegisterType<object, DocumentReferenceListViewContainer>("DocumentReferenceListViewContainer");

            // Prism creates DocumentReferenceListView once a region with this exact name exists in
            // the UI. A renamed region simply gets no list view.
            regionManager.RegisterViewWithRegion("DocumentReferenceListViewContainerContent",
                typeof (DocumentReferenceListView));

            var documentReferenceNavigationItem = new MainWorkspaceNavigationItem(
                "pack://application:,,,/Valrozo.ReqMan.References.Wpf;component/code/images/document32.png",
                ModuleResources.DocumentNavigationItemCaption,
                ModuleResources.DocumentNavigationItemHint, "DocumentReferenceListViewContainer", 30);

            // The navigation item is registered as a named instance, so the document and image
            // items can sit side by side under different keys.
            container.RegisterInstance("DocumentReferenceNavigationItem", documentReferenceNavigationItem);
        }

        private void InitializeImageReferences()
        {
            container.RegisterType<object, ImageReferenceListViewContainer>("ImageReferenceListViewContainer");

            regionManager.RegisterViewWithRegion("ImageReferenceListViewContainerContent", typeof (ImageReferenceListView));

            var imageReferenceNavigationItem = new MainWorkspaceNavigationItem(
                "pack://application:,,,/Valrozo.ReqMan.References.Wpf;component/code/images/image32.png",
                ModuleResources.ImageNavigationItemCaption,
                ModuleResources.ImageNavigationItemHint, "ImageReferenceListViewContainer", 35);

            container.RegisterInstance("ReferenceImageNavigationItem", imageReferenceNavigationItem);
        }
    }
}
