/*
 * Drives the action list. SetData takes the action, person, priority and requirement repositories
 * from a project, fills the grid and builds two delegates: one creates actions, the other checks
 * whether a requirement can take a verdict. After TrackActiveRequirement receives a mediator, the
 * grid shows only actions of the mediator's active requirement, and create-new is allowed only
 * while that requirement is editable; the mediator's change event repeats both steps. SetData and
 * TrackActiveRequirement can run in either order, because each one re-applies the
 * active-requirement state once the other has set up its part. Two commands open person and
 * priority list windows through injected view factories.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Valrozo.ReqMan.Actions.Model;
using Valrozo.ReqMan.Core.Wpf;
using Valrozo.ReqMan.Core.Wpf.Views;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

namespace Valrozo.ReqMan.Actions.Wpf
{
    public class ActionListViewModel : ListViewModel<ActionItem>
    {
        /// <summary>
        /// The factory is called on every command execution, so each window gets a fresh view.
        /// </summary>
        private readonly Func<PersonListView> createPersonList;
        private readonly Func<PrioritiesListView> createPrioritiesListView;
        /// <summary>
        /// Cached result of the editability check for the active requirement. It is only consulted
        /// while a mediator is being tracked.
        /// </summary>
        private bool canAddNewActionsToActiveRequirement;
        /// <summary>
        /// Stays null until SetData finds an action repository. CreateNewItem invokes it directly.
        /// </summary>
        private Func<string, ActionItem> createAction;
        /// <summary>
        /// Null when the project has no requirement repository. In that case
        /// UpdateCreateNewCommandStatus treats every requirement as not editable.
        /// </summary>
        private Func<string, bool> isRequirementEditable;
        /// <summary>
        /// A null value means no requirement is tracked and the grid is unfiltered.
        /// </summary>
        private IRequirementMediator requirementMediator;

        public ActionListViewModel(IEventAggregator eventAggregator, IUserSession userSession,
            Func<PrioritiesListView> createPrioritiesListView, Func<PersonListView> createPersonList)
            : base(eventAggregator, userSession)
        {
            this.createPersonList = createPersonList;
            this.createPrioritiesListView = createPrioritiesListView;

            ManagePrioritiesCommand = new DelegateCommand<EmptyCommandParameter>(ManagePrioritiesCommandOnExecute);
            ManagePersonsCommand = new DelegateCommand<EmptyCommandParameter>(ManagePersonsCommandOnExecute);
        }

        #region <Static Properties>

        public static string CompletedPropertyTitle
        {
            get { return ActionResource.CompletedPropertyTitle; }
        }

        public static string DescriptionPropertyTitle
        {
            get { return ActionResource.DescriptionPropertyTitle; }
        }

        public static string HeaderInfo
        {
            get { return ActionResource.Actions; }
        }

        public static string ManagePersonsCommandHint
        {
            get { return ActionResource.ManagePersonsCommandHint; }
        }

        public static string ManagePersonsCommandName
        {
            get { return ActionResource.Persons; }
        }

        public static string ManagePrioritiesCommandHint
        {
            get { return ActionResource.ManagePrioritiesCommandHint; }
        }

        public static string ManagePrioritiesCommandName
        {
            get { return ActionResource.ManagePrioritiesCommandName; }
        }

        public static string PrintPreviewCommandHint
        {
            get { return ActionResource.PrintPreviewCommandHint; }
        }

        public static string PrintPreviewCommandName
        {
            get { return ActionResource.PrintPreviewCommandName; }
        }

        public static string PriorityPropertyTitle
        {
            get { return ActionResource.PriorityPropertyTitle; }
        }

        public static string RequirementFriendlyIdPropertyTitle
        {
            get { return ActionResource.RequirementFriendlyIdPropertyTitle; }
        }

        public static string ResponsiblePersonPropertyTitle
        {
            get { return ActionResource.ResponsiblePersonPropertyTitle; }
        }

        #endregion

        #region <Properties>

        public bool IsTrackingActiveRequirement
        {
            get { return requirementMediator != null; }
        }

        public DelegateCommand<EmptyCommandParameter> ManagePersonsCommand { get; private set; }
        public DelegateCommand<EmptyCommandParameter> ManagePrioritiesCommand { get; private set; }

        public SortedLookupList<Person> Persons { get; private set; }

        public SortedLookupList<Priority> Priorities { get; private set; }

        public ICollectionView Test { get; set; }

        #endregion

        /// <summary>
        /// Passing the same mediator again returns early, so the handler is never subscribed twice.
        /// Passing null stops tracking and, through ClearFilter, shows all items again.
        /// </summary>
        public void TrackActiveRequirement(IRequirementMediator requirementMediator)
        {
            if (this.requirementMediator == requirementMediator)
                return;
            // The old subscription is removed before switching. Otherwise the previous mediator
            // would keep re-filtering this list.
            if (this.requirementMediator != null)
                this.requirementMediator.ActiveRequirementChanged -= ActiveRequirementChanged;
            ClearFilter();
            this.requirementMediator = requirementMediator;
            if (this.requirementMediator == null)
                return;
            // Filter and command state are synced before subscribing, so they match the active
            // requirement straight away rather than after its next change.
            UpdateForActiveRequirement(this.requirementMediator.ActiveRequirementId);
            this.requirementMediator.ActiveRequirementChanged += ActiveRequirementChanged;
        }

        #region ListViewModel<ActionItem> Members (Overrides)

        /// <summary>
        /// Without tracking, creation is always allowed. With tracking, it depends on the flag set
        /// by UpdateCreateNewCommandStatus.
        /// </summary>
        protected override bool CreateNewCommandOnCanExecute(EmptyCommandParameter arg)
        {
            if (!IsTrackingActiveRequirement)
                return true;
            return canAddNewActionsToActiveRequirement;
        }

        protected override ActionItem CreateNewItem()
        {
            // When not tracking, null is passed to the repository's Create as the requirement id.
            var activeRequirementId = IsTrackingActiveRequirement ? requirementMediator.ActiveRequirementId : null;
            return createAction(activeRequirementId);
        }

        protected override Type GetEditItemViewType()
        {
            return typeof(ActionEditView);
        }

        protected override string GetItemName()
        {
            return ActionResource.Action;
        }

        protected override Size GetMinimumSizeOfEditItemWindow()
        {
            // Minimum width and height of the edit-item window, 400 by 325.
            return new Size(400, 325);
        }

        protected override void SetData(IProject project)
        {
            var repository = GetRepository<IActionRepository>(project);
            var personRepository = GetRepository<IPersonRepository>(project);
            var priorityRepository = GetRepository<IPriorityRepository>(project);
            var requirementRepository = GetRepository<IRequirementRepository>(project);

            // A project without an action repository gives the grid null.
            SetGridItems(repository != null ? repository.GetAll() : null);
            createAction = repository != null ? new Func<string, ActionItem>(repository.Create) : null;

            // A requirement counts as editable when its verdict view port reports CanSetVerdict.
            isRequirementEditable = requirementRepository != null
                                        ? new Func<string, bool>(requirementId =>
                                            requirementRepository.GetVerdictViewPort(requirementId).CanSetVerdict)
                                        : null;

            // Re-applied after the delegates are rebuilt. The previous filter and flag were
            // computed against the old project's repositories.
            if (IsTrackingActiveRequirement)
                UpdateForActiveRequirement(requirementMediator.ActiveRequirementId);

            // The lookup lists are rebuilt for each project and left null when the matching
            // repository is missing.
            Persons = personRepository != null
                          ? new SortedLookupList<Person>(personRepository.GetAll(),
                                collection => collection.OrderBy(item => item.FullName))
                          : null;
            Priorities = priorityRepository != null
                             ? new SortedLookupList<Priority>(priorityRepository.GetAll(),
                                   collection => collection.OrderBy(item => item.Value))
                             : null;
        }

        #endregion

        #region <Methods>

        private void ActiveRequirementChanged(object sender, RequirementMediatorEventArgs e)
        {
            UpdateForActiveRequirement(e.ActiveRequirementId);
        }

        /// <summary>
        /// A null GridItems means SetData has not supplied items yet, so there is no filter to
        /// clear.
        /// </summary>
        private void ClearFilter()
        {
            if (GridItems == null)
                return;
            GridItems.Filter = null;
        }

        #region EventHandlers

        /// <summary>
        /// Opens the person list in an edit window sized by the list-window minimum, with no cancel
        /// button.
        /// </summary>
        private void ManagePersonsCommandOnExecute(EmptyCommandParameter argument)
        {
            var personListView = createPersonList();
            var sizeOfListWindow = GetMinimumSizeOfListWindow();
            var model = new EditWindowModel
            {
                Title = ActionResource.Persons,
                View = personListView,
                MinWidth = sizeOfListWindow.Width,
                MinHeight = sizeOfListWindow.Height,
                WindowIconUri = STR_PersonIconUri,
                ShowCancelButton = false
            };
            ShowEditWindow(model);
        }

        /// <summary>
        /// Same flow as the person command, using the priorities view, title and flag icon.
        /// </summary>
        private void ManagePrioritiesCommandOnExecute(EmptyCommandParameter argument)
        {
            var priorityListView = createPrioritiesListView();
            var sizeOfListWindow = GetMinimumSizeOfListWindow();
            var model = new EditWindowModel
            {
                Title = PriorityResource.Priorities,
                View = priorityListView,
                MinWidth = sizeOfListWindow.Width,
                MinHeight = sizeOfListWindow.Height,
                WindowIconUri = STR_PrioritiesIconUri,
                ShowCancelButton = false
            };
            ShowEditWindow(model);
        }

        #endregion

        #region MediatorMethods

        /// <summary>
        /// An empty id gives false without calling the delegate; otherwise the delegate's
        /// CanSetVerdict answer is cached. RaiseCanExecuteChanged makes bound controls query
        /// CreateNewCommandOnCanExecute again.
        /// </summary>
        private void UpdateCreateNewCommandStatus(string activeRequirementId)
        {
            canAddNewActionsToActiveRequirement = !string.IsNullOrEmpty(activeRequirementId) && isRequirementEditable != null
                                                      ? isRequirementEditable(activeRequirementId)
                                                      : false;
            CreateNewCommand.RaiseCanExecuteChanged();
        }

        private void UpdateFilter(string activeRequirementId)
        {
            if (GridItems == null)
                return;
            // The lambda captures the id. An empty or null id hides every row; otherwise only rows
            // whose RequirementId equals it stay, so with id "A" an action whose RequirementId is
            // "B" is hidden. Items that are not ActionItem are always hidden.
            GridItems.Filter = item =>
            {
                if (string.IsNullOrEmpty(activeRequirementId))
                    return false;
                var converted = item as ActionItem;
                return converted != null && converted.RequirementId == activeRequirementId;
            };
        }

        private void UpdateForActiveRequirement(string activeRequirementId)
        {
            // The filter is applied first, then the create-new state is recomputed for the same
            // id.
            UpdateFilter(activeRequirementId);
            UpdateCreateNewCommandStatus(activeRequirementId);
        }

        #endregion

        #endregion

        #region <ConstFields>

        /// <summary>
        /// WPF pack URIs for the window icons, resolved from the named assemblies' resources.
        /// </summary>
        private const string STR_PersonIconUri = "pack://application:,,,/Valrozo.ReqMan.Core.Wpf;component/source/images/user.png";
        private const string STR_PrioritiesIconUri = "pack://application:,,,/Valrozo.ReqMan.Actions.Wpf;component/code/images/flag.png";

        #endregion
    }
}
