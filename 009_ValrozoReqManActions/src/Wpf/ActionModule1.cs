/*
 * A Prism module that places the action list view in the ActionListViewContainerContent region and
 * adds a main-workspace navigation entry for it. Initialize registers the view with the region and
 * stores a navigation item instance in the Unity container under a name. It then maps the name
 * ActionListViewContainer to the ActionListViewContainer type, so the string the navigation item
 * carries can be resolved to that container.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Valrozo.ReqMan.Infrastructure.UI;
using System;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Actions.Wpf
{
    public class ActionModule1 : Microsoft.Practices.Prism.Modularity.IModule
    {
        private readonly IUnityContainer container;

        private readonly IRegionManager regionManager;

        public ActionModule1(IUnityContainer container, Microsoft.Practices.Prism.Regions.IRegionManager regionManager)
        {
            Contract.Requires(!(container == null), "container is null.");
            Contract.Requires(!(regionManager == null), "regionManager is null.");
            this.container = container;
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            this.regionManager.RegisterViewWithRegion("ActionListViewContainerContent", typeof(ActionListView));
            // The fourth argument is the same name registered below, which links this navigation
            // item to the view container; 25 is passed unchanged to the item.
            Valrozo.ReqMan.Infrastructure.UI.MainWorkspaceNavigationItem instance = new Valrozo.ReqMan.Infrastructure.UI.MainWorkspaceNavigationItem("pack://application:,,,/Valrozo.ReqMan.Actions.Wpf;component/code/images/Action.png", ActionModuleResource.ActionCaption, ActionModuleResource.ActionsTooltip, "ActionListViewContainer", 25);
            this.container.RegisterInstance<Valrozo.ReqMan.Infrastructure.UI.MainWorkspaceNavigationItem>("ActionListMainNavigationItem", instance);
            // Registering against object with a name lets the container be resolved by that string
            // alone.
            this.container.RegisterType<object, ActionListViewContainer>("ActionListViewContainer", new Unity.Injection.InjectionMember[0]);
        }
    }
}
