/*
 * A list view model for priorities that fills in the pieces ListViewModel<Priority> asks for. It
 * supplies column titles from PriorityResource, a factory for new items, the edit view type and
 * its minimum window size, the item name, and the data source. SetData pulls the priorities from
 * the project's IPriorityRepository and hands them to the base grid.
 */
using Microsoft.Practices.Prism.Events;
using Valrozo.ReqMan.Actions.Model;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;
using System;
using System.Windows;

namespace Valrozo.ReqMan.Actions.Wpf
{
    public class PrioritiesListViewModel : Valrozo.ReqMan.Core.Wpf.ListViewModel<Priority>
    {
        public static string DescriptionPropertyTitle
        {
            get
            {
                return PriorityResource.Description;
            }
        }

        public static string ValuePropertyTitle
        {
            get
            {
                return PriorityResource.Value;
            }
        }

        public PrioritiesListViewModel(IEventAggregator eventAggregator, IUserSession userSession) : base(eventAggregator, userSession)
        {
        }

        protected override Priority CreateNewItem()
        {
            Priority priority = new Priority();
            (priority as ModelBase).Id = System.Guid.NewGuid().ToString();
            return priority;
        }

        protected override Type GetEditItemViewType()
        {
            return typeof(PriorityEditView);
        }

        protected override string GetItemName()
        {
            return PriorityResource.Priority;
        }

        protected override System.Windows.Size GetMinimumSizeOfEditItemWindow()
        {
            // In WPF these are device-independent units: at least 350 wide and 150 high.
            return new System.Windows.Size(350.0, 150.0);
        }

        protected override void SetData(IProject project)
        {
            IPriorityRepository repository = GetRepository<IPriorityRepository>(project);
            // When the project has no priority repository, the grid receives null instead of an
            // empty sequence.
            base.SetGridItems(repository != null ? repository.GetAll() : default(System.Collections.Generic.IEnumerable<Priority>));
        }
    }
}
