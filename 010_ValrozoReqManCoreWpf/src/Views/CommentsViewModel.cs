/*
 * Supplies the comments panel with a FlowDocument of guide topics for the active section, plus a
 * back, forward and home history over what was shown. A project change resets the repository and
 * section. A section change loads topics by mapping and makes that section the history's home. A
 * hyperlink click loads topics by pipe-separated paths and adds them to the history. Each history
 * target is the section id or link prefixed with '#' or '@', which Navigator_Navigate strips to
 * reload the right kind of topics. Loads run on a BackgroundWorker, and a request counter drops
 * results from any load that a newer one has superseded.
 */
namespace Valrozo.ReqMan.Core.Wpf.Views
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Windows.Documents;
    using Valrozo.Document.Model;
    using Valrozo.Document.Presentation;
    using Valrozo.Document.Repository;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Infrastructure.UI;
    using Valrozo.ReqMan.Model;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;

    public class CommentsViewModel : ViewModelBase
    {
        /// <summary>
        /// Separates several topic paths within one hyperlink target.
        /// </summary>
        private const char LinkSeperator = '|';
        /// <summary>
        /// Prefix of a history target holding a section id whose topics are loaded by mapping.
        /// </summary>
        private const string MappingLinkMarker = "#";
        /// <summary>
        /// Prefix of a history target holding hyperlink paths.
        /// </summary>
        private const string PathLinkMarker = "@";
        private readonly IRequirementMediator requirementMediator;
        private FlowDocument commentsDocument;
        private string currentSectionId;
        private IPackageDocumentRepository guideRepository;
        private Navigator navigator;
        /// <summary>
        /// Each new load and each clear of the section increments this counter, and a finished load
        /// is shown only if its number is still the latest.
        /// </summary>
        private int topicsRequest;

        public CommentsViewModel(IUserSession userSession,
            IEventAggregator eventAggregator,
            IRequirementMediator requirementMediator,
            IMenuManager menuManager)
        {
            Contract.Requires(userSession != null, "userSession is null.");
            Contract.Requires(eventAggregator != null, "eventAggregator is null.");
            Contract.Requires(requirementMediator != null, "requirementMediator is null.");
            Contract.Requires(menuManager != null, "menuManager is null.");

            this.requirementMediator = requirementMediator;
            SetupNavigator();
            CreateAndLinkCommands(menuManager);

            // Loads the current project at once, then reloads each time the project changes.
            SetData(userSession.CurrentProject);
            eventAggregator.GetEvent<CurrentProjectChangedEvent>().Subscribe(eventArgs => SetData(eventArgs.Project));
            this.requirementMediator.ActiveSectionChanged += ActiveSectionChanged;
        }

        public static string HeaderInfo
        {
            get { return CommentsViewModelResource.Caption; }
        }

        public FlowDocument CommentsDocument
        {
            get { return commentsDocument; }
            private set
            {
                commentsDocument = value;
                NotifyPropertyChanged("CommentsDocument");
            }
        }

        public DelegateCommand<string> HyperlinkClickCommand { get; private set; }

        public DelegateCommand<string> NavigateHomeTopic { get; private set; }

        public DelegateCommand<string> NavigateNextTopic { get; private set; }

        public DelegateCommand<string> NavigatePreviousTopic { get; private set; }

        private static T GetRepository<T>(IProject project)
        {
            // Without a project this yields null for reference types, which callers then treat as
            // having no repository.
            return project == null ? default(T) : project.ProjectServiceLocator.GetInstance<T>();
        }

        private void ActiveSectionChanged(object sender, RequirementMediatorEventArgs e)
        {
            // Ignoring a repeated id avoids reloading the topics and resetting the history when
            // the same section is reported again.
            if (currentSectionId == e.ActiveSectionId)
            {
                return;
            }

            currentSectionId = e.ActiveSectionId;
            LoadAndSetDocument();
        }

        private void CreateAndLinkCommands(IMenuManager menuManager)
        {
            HyperlinkClickCommand = new DelegateCommand<string>(HyperlinkClickCommandOnExecute);

            NavigateHomeTopic = new DelegateCommand<string>(NavigateHomeTopicOnExecute, NavigateHomeTopicOnCanExecute);
            menuManager.LinkNavigateHomeTopicCommand(NavigateHomeTopic);

            NavigateNextTopic = new DelegateCommand<string>(NavigateNextTopicOnExecute, NavigateNextTopicOnCanExecute);
            menuManager.LinkNavigateNextTopicCommand(NavigateNextTopic);

            NavigatePreviousTopic = new DelegateCommand<string>(NavigatePreviousTopicOnExecute,
                NavigatePreviousTopicOnCanExecute);
            menuManager.LinkNavigatePreviousTopicCommand(NavigatePreviousTopic);
        }

        private void CreateDataServices()
        {
            LoadAndSetDocument();
        }

        private byte[] GetImageData(string path)
        {
            // Handed to the document visitor as its image loader; with no repository or an empty
            // path it returns null.
            return guideRepository != null && !string.IsNullOrEmpty(path) ? guideRepository.GetDataByPath(path) : null;
        }

        private void HyperlinkClickCommandOnExecute(string hyperlinkTarget)
        {
            if (guideRepository != null && !string.IsNullOrEmpty(hyperlinkTarget))
            {
                ShowTopicsByPaths(hyperlinkTarget);
                navigator.Add(PathLinkMarker + hyperlinkTarget, null);
                UpdateNavigationButtons();
            }
            else
            {
                CommentsDocument = null;
            }
        }

        private void LoadAndSetDocument()
        {
            if (guideRepository != null && !string.IsNullOrEmpty(currentSectionId))
            {
                ShowTopicsByMapping(currentSectionId);
                // SetHome clears the history, so each new section starts a fresh history with
                // itself as the only entry.
                navigator.SetHome(MappingLinkMarker + currentSectionId, null);
                UpdateNavigationButtons();
            }
            else
            {
                // Bumping the counter makes any load still running discard its result instead of
                // filling the cleared panel.
                topicsRequest++;
                CommentsDocument = null;
            }
        }

        private bool NavigateHomeTopicOnCanExecute(string obj)
        {
            return navigator.CanGoHome;
        }

        private void NavigateHomeTopicOnExecute(string obj)
        {
            // GoHome raises Navigate, which Navigator_Navigate turns into a reload; the next and
            // previous commands work the same way.
            navigator.GoHome();
        }

        private bool NavigateNextTopicOnCanExecute(string obj)
        {
            return navigator.CanGoForward;
        }

        private void NavigateNextTopicOnExecute(string obj)
        {
            navigator.GoForward();
        }

        private bool NavigatePreviousTopicOnCanExecute(string obj)
        {
            return navigator.CanGoBack;
        }

        private void NavigatePreviousTopicOnExecute(string obj)
        {
            navigator.GoBack();
        }

        private void Navigator_Navigate(object sender, NavigateEventArgs e)
        {
            // Remove(0, 1) strips the one-character marker, so '#S12' loads by mapping S12 and
            // '@a|b' loads paths a and b.
            if (e.Target.StartsWith(MappingLinkMarker))
            {
                ShowTopicsByMapping(e.Target.Remove(0, 1));
            }
            else if (e.Target.StartsWith(PathLinkMarker))
            {
                ShowTopicsByPaths(e.Target.Remove(0, 1));
            }
            // Refreshes CanExecute so the menu's home, back and forward state follows the new
            // history position.
            UpdateNavigationButtons();
        }

        private void SetData(IProject project)
        {
            guideRepository = GetRepository<IPackageDocumentRepository>(project);
            // The section is taken from the mediator only when a project is open; with none, both
            // fields stay null and the panel is cleared.
            currentSectionId = project == null ? null : requirementMediator.ActiveSectionId;
            CreateDataServices();
        }

        private void SetupNavigator()
        {
            navigator = new Navigator();
            navigator.Navigate += Navigator_Navigate;
        }

        private void ShowTopics(DocumentData document)
        {
            // Hyperlinks in the built document run HyperlinkClickCommand, and images are read
            // through GetImageData.
            CommentsDocument = new CommentsDocumentVisitor(HyperlinkClickCommand, GetImageData).CreateFlowDocument(document);
        }

        /// <summary>
        /// Shows the topics a worker loaded, unless a later load has started since or the
        /// project has closed; a failed load empties the panel.
        /// </summary>
        private void ShowLoadedTopics(int request, RunWorkerCompletedEventArgs e)
        {
            if (request != topicsRequest)
            {
                return;
            }
            if (e.Error != null)
            {
                CommentsDocument = null;
                return;
            }
            ShowTopics(e.Result as DocumentData);
        }

        private void ShowTopicsByMapping(string sectionId)
        {
            // The request number is captured before the worker starts, so ShowLoadedTopics can
            // compare it with the counter once the load finishes.
            var request = ++topicsRequest;
            using (var worker = new BackgroundWorker())
            {
                worker.DoWork +=
                    (sender, e) =>
                        {
                            ReadOnlyCollection<DocumentData> commentDocuments =
                                guideRepository.GetTopicsByMapping(e.Argument as string);
                            // The children of every matching topic are flattened into one combined
                            // document, so several topics show as a single page.
                            var sections = commentDocuments.SelectMany(document => document.Children).ToArray();
                            var combinedDocument = new DocumentData(sections);
                            e.Result = combinedDocument;
                        };
                // With a UI synchronization context present, BackgroundWorker raises
                // RunWorkerCompleted back on that thread, where the document can be set.
                worker.RunWorkerCompleted += (sender, e) => ShowLoadedTopics(request, e);
                worker.RunWorkerAsync(sectionId);
            }
        }

        private void ShowTopicsByPaths(string hyperlinkTarget)
        {
            var request = ++topicsRequest;
            using (var worker = new BackgroundWorker())
            {
                worker.DoWork += (sender, e) =>
                    {
                        // RemoveEmptyEntries drops blank parts, so 'a||b|' yields the paths a and
                        // b.
                        var links =
                            (e.Argument as string).Split(new[] { LinkSeperator },
                                StringSplitOptions.RemoveEmptyEntries);
                        // Each path fetches one topic; the lazy Select runs only when ToArray
                        // enumerates it, which still happens inside the worker.
                        var commentDocuments = links.Select(link => guideRepository.GetTopicByPath(link));
                        var sections = commentDocuments.SelectMany(document => document.Children).ToArray();
                        var combinedDocument = new DocumentData(sections);
                        e.Result = combinedDocument;
                    };
                worker.RunWorkerCompleted += (sender, e) => ShowLoadedTopics(request, e);
                worker.RunWorkerAsync(hyperlinkTarget);
            }
        }

        private void UpdateNavigationButtons()
        {
            NavigateHomeTopic.RaiseCanExecuteChanged();
            NavigatePreviousTopic.RaiseCanExecuteChanged();
            NavigateNextTopic.RaiseCanExecuteChanged();
        }
    }
}
