using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Linq;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Microsoft.Practices.Prism.Commands;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    [ContractVerification(true)]
    public sealed class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Read-only copy sorted by Index. This order matches the list box indices used by the
        /// reset request.
        /// </summary>
        private readonly ReadOnlyCollection<MainWorkspaceNavigationItem> mainNavigationItems;
        private readonly IRegionManager regionManager;

        private readonly InteractionRequest<Notification> resetSelectedMainNavigationItemRequest;
        private readonly IUnityContainer unityContainer;

        /// <summary>
        /// Creates a new instance of <see cref="MainViewModel"/> 
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="userSession">The user session.</param>
        /// <param name="regionManager">The region manager used to navigate regions.</param>
        /// <param name="container">The navigation items (controls) on the main sideview navigation item.</param>
        public MainViewModel(IUnityContainer unityContainer, IUserSession userSession, IRegionManager regionManager, MainWorkspaceNavigationItem[] container)
        {
            Contract.Requires<ArgumentNullException>(unityContainer != null, "unityContainer is null.");
            Contract.Requires<ArgumentNullException>(userSession != null, "userSession is null.");
            Contract.Requires<ArgumentNullException>(regionManager != null, "regionManager is null.");
            Contract.Requires<ArgumentNullException>(container != null && container.Length != 0, "container is null or empty.");

            this.unityContainer = unityContainer;
            this.regionManager = regionManager;

            // OrderBy is stable, so items with equal Index keep the order in which they were
            // supplied.
            this.mainNavigationItems = new ReadOnlyCollection<MainWorkspaceNavigationItem>(
                                        new List<MainWorkspaceNavigationItem>(container.OrderBy(x => x.Index)));

            GroupClickCommand = new DelegateCommand<MainWorkspaceNavigationItem>(GroupClickCommandOnExecute);
            this.resetSelectedMainNavigationItemRequest = new InteractionRequest<Notification>();
            // Content must be an int: NavBarBehaviors casts it and uses it as SelectedIndex, so 0
            // selects the first navigation item.
            resetSelectedMainNavigationItemRequest.Raise(new Notification() { Content = 0 });
            // The handler references this view model, so the session's event keeps it reachable as
            // long as the session lives.
            userSession.CurrentProjectChanged += (sender, e) => { this.resetSelectedMainNavigationItemRequest.Raise(new Notification() { Content = 0 }); };
        }

        public DelegateCommand<MainWorkspaceNavigationItem> GroupClickCommand { get; private set; }

        /// <summary>
        /// Gets the main navigation items.
        /// </summary>
        public ReadOnlyCollection<MainWorkspaceNavigationItem> MainNavigationItems
        {
            get { return this.mainNavigationItems; }
        }

        /// <summary>
        /// Gets the notification interaction request that gets raised if the selected MainNavigationItem needs to be reset.
        /// </summary>
        public IInteractionRequest ResetSelectedMainNavigationItemRequest
        {
            get { return this.resetSelectedMainNavigationItemRequest; }
        }

        /// <summary>
        /// This method preloads the workspace views so that other components (like the JobQueue) can 
        /// interact with the workspace before it's loaded once by the user.
        /// </summary>
        public void PreloadWorkspaceViews()
        {            
            foreach (var mainNavigationItem in this.mainNavigationItems)
            {
                // ViewName serves both as the container registration name and, in
                // GroupClickCommandOnExecute, as the navigation target, so the two must match.
                var view = this.unityContainer.Resolve<object>(mainNavigationItem.ViewName);
                this.regionManager.AddToRegion("MainWorkspace", view);
            }
        }

        private void GroupClickCommandOnExecute(MainWorkspaceNavigationItem argument)
        {
            // Returns without navigating when the command reports it cannot execute for this item.
            if (!GroupClickCommand.CanExecute(argument)) { return; }

            // ViewName is used as a relative URI, so it must be a valid relative URI string.
            regionManager.RequestNavigate("MainWorkspace", new Uri(argument.ViewName, UriKind.Relative));
        }
    }
}
