/*
 * Holds the current project's table of contents and keeps its selected section in step with the
 * requirement mediator in both directions. At construction, and on every
 * CurrentProjectChangedEvent, SetData reloads the table from the project's repository, announces
 * Items, and reselects the mediator's active section. Setting Selected pushes the section id to
 * the mediator, and mediator changes are resolved back to an item by id. The expand and collapse
 * commands are registered with the menu manager and only raise events, which the view handles on
 * the tree control.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    public class RequirementNavigationViewModel : ViewModelBase
    {
        private readonly IMenuManager menuManager;
        private readonly IRequirementMediator requirementMediator;
        private ITableOfContentItem selected;
        private TableOfContent tableOfContents;

        public RequirementNavigationViewModel(IEventAggregator eventAggregator, IUserSession userSession, IRequirementMediator requirementMediator, IMenuManager menuManager)
        {
            Contract.Requires(eventAggregator != null, "eventAggregator is null.");
            Contract.Requires(userSession != null, "userSession is null.");
            Contract.Requires(requirementMediator != null, "requirementMediator is null.");
            Contract.Requires(menuManager != null, "menuManager is null.");

            this.menuManager = menuManager;
            this.requirementMediator = requirementMediator;

            ExpandTreeCommand = new DelegateCommand<string>(ExpandTreeCommandOnExecute);
            // Registering the command with the menu manager lets menu entries run it; the string
            // argument is ignored by the handler.
            this.menuManager.LinkExpandTocCommand(ExpandTreeCommand);

            CollapseTreeCommand = new DelegateCommand<string>(CollapseTreeCommandOnExecute);
            this.menuManager.LinkCollapseTocCommand(CollapseTreeCommand);

            // Runs once with the session's project before any change event arrives; a null project
            // leaves Items empty and nothing selected.
            SetData(userSession.CurrentProject);

            eventAggregator
                .GetEvent<CurrentProjectChangedEvent>()
                .Subscribe(eventArgs => SetData(eventArgs.Project));

            this.requirementMediator.ActiveSectionChanged += new EventHandler<RequirementMediatorEventArgs>(RequirementMediator_ActiveSectionChanged);
        }

        /// <summary>
        /// Event that is raised when user whishes to collapse RA project requirement tree of contents.
        /// </summary>
        public event EventHandler<EventArgs> CollapseTocRequestEvent;

        /// <summary>
        /// Event that is raised when user whishes to expand RA project requirement tree of contents.
        /// </summary>
        public event EventHandler<EventArgs> ExpandTocRequestEvent;

        public DelegateCommand<string> CollapseTreeCommand
        {
            get; private set;
        }

        public DelegateCommand<string> ExpandTreeCommand
        {
            get; private set;
        }

        /// <summary>
        /// Each enumeration reads tableOfContents anew, so raising "Items" makes bindings pick up a
        /// reloaded table; only top-level entries are yielded, and none when no table is loaded.
        /// </summary>
        public IEnumerable<ITableOfContentItem> Items
        {
            get
            {
                if (tableOfContents == null)
                {
                    yield break;
                }

                foreach (ITableOfContentItem tocItem in tableOfContents.Children)
                {
                    yield return tocItem;
                }
            }
        }

        public ITableOfContentItem Selected
        {
            get { return selected; }
            set
            {
                if (value == selected)
                {
                    return;
                }

                // The field is assigned before the mediator is updated, so if the mediator answers
                // with ActiveSectionChanged, the handler finds matching ids and returns without
                // reselecting.
                selected = value;
                requirementMediator.ActiveSectionId = selected != null ? selected.Id : null;
                NotifyPropertyChanged("Selected");
            }
        }

        protected virtual void OnCollapseTocRequestEvent(EventArgs e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // subscriber list, even if a handler unsubscribes in between.
            EventHandler<EventArgs> handler = CollapseTocRequestEvent;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnExpandTocRequestEvent(EventArgs e)
        {
            EventHandler<EventArgs> handler = ExpandTocRequestEvent;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void CollapseTreeCommandOnExecute(string args)
        {
            OnCollapseTocRequestEvent(EventArgs.Empty);
        }

        private void ExpandTreeCommandOnExecute(string args)
        {
            OnExpandTocRequestEvent(EventArgs.Empty);
        }

        private static ITableOfContentsRepository GetRepository(IProject project)
        {
            if (project == null)
            {
                return null;
            }

            return project.ProjectServiceLocator.GetInstance<ITableOfContentsRepository>();
        }

        /// <summary>
        /// When active section is changed; react.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="RequirementMediatorEventArgs"/> that contains the event data.</param>
        private void RequirementMediator_ActiveSectionChanged(object sender, RequirementMediatorEventArgs e)
        {
            // Compares ids rather than items, with null when nothing is selected: current "A" and
            // event "A" returns at once, event "B" runs SetSelected("B"), and both null also
            // returns.
            string selectedId = (selected != null ? selected.Id : null);
            string newId = e.ActiveSectionId;

            if (selectedId == newId)
            {
                return;
            }

            SetSelected(newId);
        }

        private void SetData(IProject project)
        {
            ITableOfContentsRepository repository = GetRepository(project);
            // A null project yields a null repository and then a null table, which empties Items.
            tableOfContents = repository != null ? repository.GetTableOfContents() : null;
            NotifyPropertyChanged("Items");

            // The previous selection belonged to the old table, so it is looked up again by the
            // mediator's active section id.
            SetSelected(requirementMediator.ActiveSectionId);
        }

        private void SetSelected(string sectionId)
        {
            // A null or empty id, or no loaded table, clears the selection.
            bool doFind = (tableOfContents != null) && !string.IsNullOrEmpty(sectionId);
            // Writes the field directly rather than through Selected, so the mediator is not
            // updated back with the id it just supplied.
            selected = doFind ? tableOfContents.FindDecendantById(sectionId) : null;
            NotifyPropertyChanged("Selected");
        }
    }
}
