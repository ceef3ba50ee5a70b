/*
 * Backs the edit form for a single action. The constructor fills two lookup lists from the
 * repositories: priorities ordered by Value and persons ordered by FullName. Two overrides copy
 * Completed, Description, Priority and ResponsiblePerson between the form's properties and an
 * ActionItem, one in each direction.
 */
using System.Linq;
using Valrozo.ReqMan.Actions.Model;
using Valrozo.ReqMan.Core.Wpf;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Actions.Wpf
{
    public class ActionEditViewModel : EditItemViewModel<ActionItem>
    {
        /// <summary>
        /// Both repositories are read once, while the view model is built. The delegates passed to
        /// SortedLookupList decide the order shown in the drop-downs.
        /// </summary>
        public ActionEditViewModel(IPriorityRepository priorityRepository, IPersonRepository stakeholderRepository)
        {
            Priorities = new SortedLookupList<Priority>(priorityRepository.GetAll(),
                collection => collection.OrderBy(priority => priority.Value));
            Persons = new SortedLookupList<Person>(stakeholderRepository.GetAll(),
                collection => collection.OrderBy(stakeholder => stakeholder.FullName));
        }

        #region <Static Properties>

        public static string CompletedPropertyTitle
        {
            get { return ActionResource.CompletedPropertyTitle; }
        }

        public static string DescriptionPropertyNullText
        {
            get { return ActionResource.DescriptionPropertyNullText; }
        }

        public static string DescriptionPropertyTitle
        {
            get { return ActionResource.DescriptionPropertyTitle; }
        }

        public static string PriorityPropertyTitle
        {
            get { return ActionResource.PriorityPropertyTitle; }
        }

        public static string ResponsiblePersonPropertyTitle
        {
            get { return ActionResource.ResponsiblePersonPropertyTitle; }
        }

        #endregion

        #region <Properties>

        public bool Completed { get; set; }

        public string Description { get; set; }

        public SortedLookupList<Priority> Priorities { get; private set; }

        public Priority Priority { get; set; }

        public Person ResponsiblePerson { get; set; }

        public SortedLookupList<Person> Persons { get; private set; }

        #endregion

        #region Overriden members

        /// <summary>
        /// Writes the four form values onto the given item. A null item is skipped, so nothing is
        /// written and no exception is thrown.
        /// </summary>
        protected override void SetItemFromModel(ActionItem item)
        {
            if (item == null)
                return;
            item.Completed = Completed;
            item.Description = Description;
            item.Priority = Priority;
            item.ResponsiblePerson = ResponsiblePerson;
        }

        /// <summary>
        /// Loads the form from the item. A null item resets every field to its default, so
        /// Completed becomes false and the other three become null.
        /// </summary>
        protected override void SetModelFromItem(ActionItem item)
        {
            Completed = item != null ? item.Completed : false;
            Description = item != null ? item.Description : null;
            Priority = item != null ? item.Priority : null;
            ResponsiblePerson = item != null ? item.ResponsiblePerson : null;
        }

        #endregion
    }
}
