/*
 * Exposes the verdict value and motivation text of the mediator's active requirement for editing.
 * The repository comes from the current project, both at construction and on each
 * CurrentProjectChangedEvent. The repository is swapped first, and then the active requirement is
 * reloaded. Each load fetches a verdict view port for the requirement id and takes its first
 * verdict. MotivationText and Verdict read and write that verdict object directly. When nothing is
 * loaded, they return empty text and Open and ignore writes. CanEdit is taken from the view port.
 */
using System.Diagnostics.Contracts;
using Microsoft.Practices.Prism.Events;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    public class VerdictViewModel : ViewModelBase
    {
        private readonly IRequirementMediator requirementMediator;
        private IRequirementRepository repository;
        private Verdict verdict;
        private VerdictViewPort verdictViewPort;

        public VerdictViewModel(IEventAggregator eventAggregator, IUserSession userSession, IRequirementMediator requirementMediator)
        {
            Contract.Requires(eventAggregator != null, "eventAggregator is null.");
            Contract.Requires(userSession != null, "userSession is null.");
            Contract.Requires(requirementMediator != null, "requirementMediator is null.");

            this.requirementMediator = requirementMediator;
            this.requirementMediator.ActiveRequirementChanged += new System.EventHandler<RequirementMediatorEventArgs>(RequirementMediator_ActiveRequirementChanged);

            eventAggregator
                .GetEvent<CurrentProjectChangedEvent>()
                .Subscribe(eventArgs => SetData(eventArgs.Project));

            SetData(userSession.CurrentProject);
        }

        public static string HeaderInfo
        {
            get
            {
                return MotivationViewModelResource.Caption;
            }
        }

        public bool CanEdit
        {
            get
            {
                // False whenever no requirement is loaded, since the view port is then null.
                return (verdictViewPort != null) && (verdictViewPort.CanSetVerdict);
            }
        }

        public string MotivationText
        {
            get
            {
                if (verdict == null)
                {
                    return string.Empty;
                }

                return verdict.Description;
            }

            set
            {
                // With no loaded verdict, the write is dropped and no change notification is
                // raised.
                if (verdict == null)
                {
                    return;
                }

                // Notifies only on a real change: setting "ok" over "ok" does nothing, while "ok"
                // over "" updates the verdict and raises the event.
                if (value != verdict.Description)
                {
                    verdict.Description = value;
                    NotifyPropertyChanged("MotivationText");
                }
            }
        }

        public VerdictValue Verdict
        {
            get
            {
                if (verdict == null)
                {
                    return VerdictValue.Open;
                }

                return verdict.Value;
            }

            set
            {
                if (verdict == null)
                {
                    return;
                }

                if (value != verdict.Value)
                {
                    // The value is written straight into the loaded verdict object, so the edit
                    // lands there without a separate save step in this class.
                    verdict.Value = value;
                    NotifyPropertyChanged("Verdict");
                }
            }
        }

        private static IRequirementRepository GetRepository(IProject project)
        {
            if (project == null)
            {
                return null;
            }

            return project.ProjectServiceLocator.GetInstance<IRequirementRepository>();
        }

        private void LoadAndSetData(string id)
        {
            bool doLoad = (repository != null) && !string.IsNullOrEmpty(id);
            // Both fields are cleared together when there is no repository or no active
            // requirement id.
            verdictViewPort = doLoad ? repository.GetVerdictViewPort(id) : null;
            verdict = doLoad ? verdictViewPort.GetFirstVerdict() : null;
            // A null property name, which WPF change notification treats as every property,
            // refreshes CanEdit, MotivationText and Verdict at once.
            NotifyPropertyChanged(null);
        }

        private void RequirementMediator_ActiveRequirementChanged(object sender, RequirementMediatorEventArgs e)
        {
            LoadAndSetData(e.ActiveRequirementId);
        }

        private void SetData(IProject project)
        {
            // The repository is replaced before loading, so the active requirement is read from
            // the new project's repository.
            repository = GetRepository(project);
            LoadAndSetData(requirementMediator.ActiveRequirementId);
        }
    }
}
