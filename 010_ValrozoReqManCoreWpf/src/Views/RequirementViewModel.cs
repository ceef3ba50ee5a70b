/*
 * Drives a view that shows one requirement section at a time: it loads the section and its
 * document tree from the current project's repository, tracks which part is selected and that
 * part's verdict, and keeps the menu's commands and level display in step. The constructor creates
 * the commands and hands them to the menu manager, loads the current project, and then listens for
 * project changes and for section changes from the mediator. Every load goes through
 * LoadAndSetDocument, which replaces the requirement and document, refreshes command states and
 * selects the first leaf part. Selecting a part loads its verdict and reports its id back to the
 * mediator. Navigation commands only set the mediator's active section and rely on its
 * ActiveSectionChanged event to trigger the reload.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Valrozo.ReqMan.Core.Wpf.Source.Views.Assessment.RequirementView;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;
using Valrozo.Process;

#endregion

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    /// <summary>
    /// Keeps no data of its own beyond the loaded section; everything shown is reloaded from the
    /// document repository whenever the project, section or check level changes.
    /// </summary>
    public class RequirementViewModel : ViewModelBase

    {

        #region Fields

        /// <summary>
        /// Decides which sections may be assessed; it gates IsInteractive and the reset and
        /// set-level commands.
        /// </summary>
        private readonly IAssessmentStrategy assessmentStrategy;
        private readonly IMenuManager menuManager;
        /// <summary>
        /// Shared section and requirement selection; this view model both reads the active section
        /// from it and writes the active requirement to it.
        /// </summary>
        private readonly IRequirementMediator requirementMediator;
        private readonly ITaskManager taskManager;
        /// <summary>
        /// Tree of parts for the current section, loaded at the requirement's check level; null
        /// when no repository or no section id is available.
        /// </summary>
        private Valrozo.ReqMan.Model.Document document;
        /// <summary>
        /// Resolved from the current project in SetData; null when there is no project, which makes
        /// every load produce empty state.
        /// </summary>
        private IDocumentRepository documentRepository;
        /// <summary>
        /// Requirement for the loaded section; its Id is what reloads pass back to
        /// LoadAndSetDocument.
        /// </summary>
        private Requirement requirementForCurrentSection;
        private IDocumentPart selectedInDocument;
        /// <summary>
        /// First verdict of the selected part's verdict view; edits through
        /// VerdictForCurrentlySelectedItem write straight into this object.
        /// </summary>
        private Verdict verdictForCurrentlySelectedItem;
        private IList<VerdictValue> verdictValues;
        /// <summary>
        /// Verdict view of the selected part; null when nothing is selected.
        /// </summary>
        private VerdictViewPort verdictViewPortForCurrentlySelectedItem;

        #endregion



        public RequirementViewModel(IEventAggregator eventAggregator, IUserSession userSession,
            IRequirementMediator requirementMediator, IAssessmentStrategy assessmentStrategy,
            IMenuManager menuManager, ITaskManager taskManager  )
        {
            Contract.Requires(eventAggregator != null, "eventAggregator is null.");
            Contract.Requires(userSession != null, "userSession is null.");
            Contract.Requires(requirementMediator != null, "requirementMediator is null.");
            Contract.Requires(assessmentStrategy != null, "assessmentStrategy is null.");
            Contract.Requires(menuManager != null, "menuManager is null.");
            this.taskManager = taskManager;
            this.requirementMediator = requirementMediator;
            this.assessmentStrategy = assessmentStrategy;
            this.menuManager = menuManager;
            // Commands must exist before SetData runs, because SetData reaches
            // UpdateStatusOfCommands, which calls RaiseCanExecuteChanged on every command property
            // and would hit null without them.
            CreateAndLinkCommands();
            SetData(userSession.CurrentProject);
            // A project change repeats the full load: menu visibility, repository, verdict values
            // and the mediator's active section.
            eventAggregator.GetEvent<CurrentProjectChangedEvent>().Subscribe(eventArgs => SetData(eventArgs.Project));
            this.requirementMediator.ActiveSectionChanged += RequirementMediator_ActiveSectionChanged;
        }

        #region Properties

        public static string HeaderInfo
        {
            // Static, localized caption for the view header.
            get { return RequirementViewModelResource.Caption; }
        }

        public bool CanSetVerdictForCurrentlySelectedItem
        {
            // False when no part is selected, otherwise the verdict view decides.
            get { return verdictViewPortForCurrentlySelectedItem != null && verdictViewPortForCurrentlySelectedItem.CanSetVerdict; }
        }

        public bool IsInteractive
        {
            get
            {
                // Reports false rather than failing when no strategy is present.
                if (assessmentStrategy == null)
                {
                    return false;
                }
                // Recomputed on each read; LoadAndSetDocument raises its change notification after
                // a new requirement is loaded.
                return assessmentStrategy.CanAssessSection(requirementForCurrentSection);
            }
        }

        public IEnumerable<IDocumentPart> Items
        {
            // Yields the document's top-level children on each enumeration, so the notification
            // raised after a reload makes bindings pick up the new tree; empty when no document is
            // loaded.
            get
            {
                if (document != null)
                {
                    foreach (var item in document.Children)
                    {
                        yield return item;
                    }
                }
            }
        }

        public IEnumerable<Tuple<SectionCheckLevel, string>> LevelItems
        {
            // Offers exactly the three levels in ascending order, each paired with its localized
            // label; None is never offered.
            get
            {
                yield return new Tuple<SectionCheckLevel, string>(SectionCheckLevel.Level1,
                    RequirementViewModelResource.Level1);
                yield return new Tuple<SectionCheckLevel, string>(SectionCheckLevel.Level2,
                    RequirementViewModelResource.Level2);
                yield return new Tuple<SectionCheckLevel, string>(SectionCheckLevel.Level3,
                    RequirementViewModelResource.Level3);
            }
        }

        public DelegateCommand<string> NavigateNextRequirement { get; private set; }
        public DelegateCommand<string> NavigatePreviousRequirement { get; private set; }
        public DelegateCommand<string> ResetRequirementCommand { get; private set; }

        public DelegateCommand<string> ResetSubRequirementToCommand { get; private set; }

        public IDocumentPart SelectedInDocument
        {
            get { return selectedInDocument; }
            set
            {
                // Reference comparison on the interface; reassigning the same part does nothing,
                // so the verdict is not reloaded.
                if (value == SelectedInDocument)
                {
                    return;
                }
                selectedInDocument = value;
                NotifyPropertyChanged("SelectedInDocument");
                // Setting null clears the verdict view and verdict and sets the mediator's active
                // requirement to null.
                LoadAndSetVerdictForSelectedRequirement(SelectedInDocument != null ? selectedInDocument.Id : null);
                requirementMediator.ActiveRequirementId = SelectedInDocument != null ? selectedInDocument.Id : null;
            }
        }

        public SectionCheckLevel SelectedLevel
        {
            get
            {
                // Without a loaded section the level reads as None.
                if (requirementForCurrentSection == null)
                {
                    return SectionCheckLevel.None;
                }
                return requirementForCurrentSection.SectionCheckLevel;
            }
            set
            {
                // Ignored when no section is loaded or the level is unchanged, so no task runs for
                // a no-op.
                if (requirementForCurrentSection == null)
                {
                    return;
                }
                if (requirementForCurrentSection.SectionCheckLevel == value)
                {
                    return;
                }
                // The level change is carried out by the task manager; the view model then reloads
                // the same section so the document is rebuilt at the new level.
                taskManager.Run(ChangeCheckLevelTasks.ChangeCheckLevelOfSection,
                    requirementForCurrentSection, value);

                // After the reload SelectedLevel reads from the freshly loaded requirement, so the
                // menu gets the level the repository now reports.
                LoadAndSetDocument(requirementForCurrentSection.Id);
                menuManager.SetAssessmentLevelValue(SelectedLevel);
                NotifyPropertyChanged("SelectedLevel");
            }
        }

        public DelegateCommand<string> SetAssessmentLevelCommand { get; private set; }
        public DelegateCommand<string> SetAssessmentLevelOfSubRequirementsCommand { get; private set; }

        public VerdictValue VerdictForCurrentlySelectedItem
        {
            get
            {
                // Open is shown when no verdict is loaded, e.g. when nothing is selected.
                if (verdictForCurrentlySelectedItem == null)
                {
                    return VerdictValue.Open;
                }
                return verdictForCurrentlySelectedItem.Value;
            }
            set
            {
                // Writes are dropped when no verdict is loaded; otherwise the value is set on the
                // loaded verdict object itself.
                if (verdictForCurrentlySelectedItem == null)
                {
                    return;
                }
                if (value == verdictForCurrentlySelectedItem.Value)
                {
                    return;
                }
                verdictForCurrentlySelectedItem.Value = value;
                NotifyPropertyChanged("VerdictForCurrentlySelectedItem");
            }
        }

        public IList<VerdictValue> VerdictValues
        {
            get { return verdictValues; }
            // Private setter: only SetData assigns the list, and it notifies only when a different
            // list instance arrives.
            private set
            {
                if (value == verdictValues)
                {
                    return;
                }
                verdictValues = value;
                NotifyPropertyChanged("VerdictValues");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Picks the message for each ordered pair of distinct levels among Level1 to Level3, e.g.
        /// Level2 to Level3 uses the Level2-to-Level3 message, and returns true only when the user
        /// answers Yes, which is also the default button.
        /// </summary>
        private static bool ConfirmLevelChange(SectionCheckLevel currentLevel, SectionCheckLevel candidate)
        {
            string caption = RequirementViewModelResource.ConfirmChangeLevelCaption;
            string message;

            if (currentLevel == SectionCheckLevel.Level1 && candidate == SectionCheckLevel.Level2)
            {
                message = RequirementViewModelResource.ConfirmChangeLevel1ToLevel2Message;
            }
            else
            {
                if (currentLevel == SectionCheckLevel.Level1 && candidate == SectionCheckLevel.Level3)
                {
                    message = RequirementViewModelResource.ConfirmChangeLevel1ToLevel3Message;
                }
                else
                {
                    if (currentLevel == SectionCheckLevel.Level2 && candidate == SectionCheckLevel.Level1)
                    {
                        message = RequirementViewModelResource.ConfirmChangeLevel2ToLevel1Message;
                    }
                    else
                    {
                        if (currentLevel == SectionCheckLevel.Level2 && candidate == SectionCheckLevel.Level3)
                        {
                            message = RequirementViewModelResource.ConfirmChangeLevel2ToLevel3Message;
                        }
                        else
                        {
                            if (currentLevel == SectionCheckLevel.Level3 && candidate == SectionCheckLevel.Level1)
                            {
                                message = RequirementViewModelResource.ConfirmChangeLevel3ToLevel1Message;
                            }
                            else
                            {
                                if (currentLevel == SectionCheckLevel.Level3 && candidate == SectionCheckLevel.Level2)
                                {
                                    message = RequirementViewModelResource.ConfirmChangeLevel3ToLevel2Message;
                                }
                                else
                                {
                                    // Equal levels, or any pair involving None, have no message
                                    // and throw.
                                    throw new InvalidOperationException();
                                }
                            }
                        }
                    }
                }
            }
            return MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question,
                MessageBoxResult.Yes) == MessageBoxResult.Yes;
        }


        /// <summary>
        /// Resolves a service from the project's own service locator; with no project it returns
        /// default(T), which is null for the interface types requested here.
        /// </summary>
        private static T GetRepository<T>(IProject project)
        {
            if (project == null)
            {
                return default(T);
            }
            return project.ProjectServiceLocator.GetInstance<T>();
        }

        /// <summary>
        /// Always enabled; the execute handler itself does nothing when there is no neighbouring
        /// section.
        /// </summary>
        private static bool NavigateNextRequirementOnCanExecute(string args)
        {
            return true;
        }

        private static bool NavigatePreviousRequirementOnCanExecute(string args)
        {
            return true;
        }

        /// <summary>
        /// Compares the enum values, so the message depends on their numeric order: a higher new
        /// level shows the clone message, a lower one the merge message.
        /// </summary>
        private static void ShowFollowUpMessageOnLevelChange(SectionCheckLevel oldLevel, SectionCheckLevel newLevel)
        {
            string message;
            if (oldLevel < newLevel)
            {
                message = RequirementViewModelResource.FollowUpCloneMessage;
            }
            else
            {
                if (oldLevel > newLevel)
                {
                    message = RequirementViewModelResource.FollowUpMergeMessage;
                }
                else
                {
                    // An unchanged level has no follow-up message and throws.
                    throw new InvalidOperationException();
                }
            }
            MessageBox.Show(message, RequirementViewModelResource.FollowUpCaption, MessageBoxButton.OK,
                MessageBoxImage.Asterisk, MessageBoxResult.OK);
        }

        /// <summary>
        /// Each command is handed to the menu manager so the menu items use the same instances, and
        /// their enabled state follows the same CanExecute methods.
        /// </summary>
        private void CreateAndLinkCommands()
        {
            SetAssessmentLevelCommand = new DelegateCommand<string>(SetAssessmentLevelCommandOnExecute,
                SetAssessmentLevelCommandOnCanExecute);
            menuManager.LinkSetLevelCommands(SetAssessmentLevelCommand);

            ResetRequirementCommand = new DelegateCommand<string>(ResetRequirementCommandOnExecute, ResetRequirementCommandOnCanExecute);
            menuManager.LinkResetCommand(ResetRequirementCommand);

            ResetSubRequirementToCommand = new DelegateCommand<string>(ResetSubRequirementToCommandOnExecute, ResetSubRequirementToCommandOnCanExecute);
            menuManager.LinkResetSubRequirementCommands(ResetSubRequirementToCommand);

            SetAssessmentLevelOfSubRequirementsCommand = new DelegateCommand<string>(
    SetAssessmentLevelOfSubRequirementsCommandOnExecute, SetAssessmentLevelOfSubRequirementsCommandOnCanExecute);
            menuManager.LinkSetAssessmentLevelOfSubRequirementsCommands(SetAssessmentLevelOfSubRequirementsCommand);

            NavigateNextRequirement = new DelegateCommand<string>(NavigateNextRequirementOnExecute,
                NavigateNextRequirementOnCanExecute);
            menuManager.LinkNavigateNextCommand(NavigateNextRequirement);

            NavigatePreviousRequirement = new DelegateCommand<string>(NavigatePreviousRequirementOnExecute,
                NavigatePreviousRequirementOnCanExecute);
            menuManager.LinkNavigatePreviousCommand(NavigatePreviousRequirement);
        }

        private void LoadAndSetDocument(string sectionId)
        {
            // Both loads need a repository and a non-empty id; otherwise requirement and document
            // become null and the view empties.
            bool availableData = documentRepository != null && !string.IsNullOrEmpty(sectionId);
            // The requirement must be assigned before the section is fetched, because
            // SelectedLevel on the next line reads it to choose the level the document is built
            // at.
            requirementForCurrentSection = availableData ? documentRepository.GetRequirement(sectionId) : null;
            document = availableData ? documentRepository.GetSection(sectionId, SelectedLevel) : null;
            UpdateStatusOfCommands();
            NotifyPropertyChanged("SelectedLevel");
            NotifyPropertyChanged("Items");
            NotifyPropertyChanged("IsInteractive");
            // Clearing first means selection, verdict and the mediator's active requirement are
            // reset when SelectFirst finds no part to select, and that a found part always passes
            // the setter's change check.
            SelectedInDocument = null;
            SelectFirst();
        }

        private void LoadAndSetVerdictForSelectedRequirement(string id)
        {
            bool availableData = documentRepository != null && !string.IsNullOrEmpty(id);
            // Only the first verdict of the part's verdict view is edited; any other verdicts it
            // holds are not exposed here.
            verdictViewPortForCurrentlySelectedItem = availableData ? documentRepository.GetVerdictView(id) : null;
            verdictForCurrentlySelectedItem = availableData ? verdictViewPortForCurrentlySelectedItem.GetFirstVerdict() : null;
            NotifyPropertyChanged("CanSetVerdictForCurrentlySelectedItem");
            NotifyPropertyChanged("VerdictForCurrentlySelectedItem");
        }

        /// <summary>
        /// Moves by setting the mediator's active section; the reload happens when the mediator
        /// raises ActiveSectionChanged back to this view model.
        /// </summary>
        private void NavigateNextRequirementOnExecute(string args)
        {
            if (requirementForCurrentSection == null)
            {
                return;
            }
            // At the last section NextSection is null and the command does nothing.
            Requirement nextRequirement = requirementForCurrentSection.NextSection;
            if (nextRequirement == null)
            {
                return;
            }
            requirementMediator.ActiveSectionId = nextRequirement.Id;
        }

        private void NavigatePreviousRequirementOnExecute(string args)
        {
            if (requirementForCurrentSection == null)
            {
                return;
            }
            // At the first section PreviousSection is null and the command does nothing.
            Requirement previousRequirement = requirementForCurrentSection.PreviousSection;
            if (previousRequirement == null)
            {
                return;
            }
            requirementMediator.ActiveSectionId = previousRequirement.Id;
        }

        private void RequirementMediator_ActiveSectionChanged(object sender, RequirementMediatorEventArgs e)
        {
            // A missing current section counts as a null id.
            string currentActiveSectionId = requirementForCurrentSection != null ? requirementForCurrentSection.Id : null;
            string newActiveSectionId = e.ActiveSectionId;
            // String equality on ids, so a change to the section already loaded, or null to null,
            // skips the reload.
            if (currentActiveSectionId == newActiveSectionId)
            {
                return;
            }
            LoadAndSetDocument(newActiveSectionId);
        }

        private bool ResetRequirementCommandOnCanExecute(string args)
        {
            // Same rule as SetAssessmentLevelCommandOnCanExecute: only sections the strategy can
            // assess may be reset.
            return assessmentStrategy.CanAssessSection(requirementForCurrentSection);
        }

        private void ResetRequirementCommandOnExecute(string args)
        {
            if (requirementForCurrentSection != null)
            {
                bool result = MessageBox.Show(RequirementViewModelResource.ResetRequirementMessage,
                    RequirementViewModelResource.ResetRequirementCaption,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes;

                if (result)
                {
                    // The reset happens on the requirement; reloading afterwards rebuilds the
                    // document and selection from the changed data.
                    requirementForCurrentSection.ResetRequirement();
                    LoadAndSetDocument(requirementForCurrentSection.Id);
                }
            }
        }

        private bool ResetSubRequirementToCommandOnCanExecute(string args)
        {
            // Enabled only when the loaded section has child sections to reset.
            return requirementForCurrentSection != null && requirementForCurrentSection.HasChildSections;
        }

        private void ResetSubRequirementToCommandOnExecute(string args)
        {
            // Two Yes answers are needed before anything changes; No on either dialog leaves the
            // data untouched.
            bool result = MessageBox.Show(RequirementViewModelResource.ResetChildRequirementsDescription,
                RequirementViewModelResource.ResetChildRequirementsCaption,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes;

            if (!result)
            {
                return;
            }

            bool confirmationResult = MessageBox.Show(RequirementViewModelResource.ResetChildRequirementsConfirmDescription,
                RequirementViewModelResource.ResetChildRequirementsConfirmCaption,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes;

            if (confirmationResult)
            {
                VerdictValue confirmValue;
                // Exact, case-sensitive match: "Na" gives NA, "No" gives No, and any other value,
                // including null or "na", gives Open.
                if (args == "Na")
                {
                    confirmValue = VerdictValue.NA;
                }
                else if (args == "No")
                {
                    confirmValue = VerdictValue.No;
                }
                else
                {
                    confirmValue = VerdictValue.Open;
                }
                // Resets the section itself as well as its child sections, then reloads so the
                // view shows the new values.
                requirementForCurrentSection.ResetChildSectionsAndSelfTo(confirmValue);
                LoadAndSetDocument(requirementForCurrentSection.Id);
            }
        }

        private void SelectFirst()
        {
            // With nothing loaded the selection is cleared.
            if (requirementForCurrentSection == null || document == null)
            {
                SelectedInDocument = null;
            }
            else
            {
                if (requirementForCurrentSection.SectionCheckLevel == SectionCheckLevel.Level1)
                {
                    // Level1 and Level2 both select the first grandchild of the document, e.g.
                    // document → first section → its first part.
                    IDocumentPart childSectionForFirstRequirement = document.Children.FirstOrDefault();
                    if (childSectionForFirstRequirement != null)
                    {
                        SelectedInDocument = childSectionForFirstRequirement.Children.FirstOrDefault();
                    }

                }
                else if (requirementForCurrentSection.SectionCheckLevel == SectionCheckLevel.Level2)
                {
                    IDocumentPart childSectionForFirstRequirement = document.Children.FirstOrDefault();
                    if (childSectionForFirstRequirement != null)
                    {
                        SelectedInDocument = childSectionForFirstRequirement.Children.FirstOrDefault();
                    }
                }
                else if (requirementForCurrentSection.SectionCheckLevel == SectionCheckLevel.Level3)
                {
                    // Level3 goes one step deeper and selects the first great-grandchild; if any
                    // step has no children nothing is selected.
                    IDocumentPart childSectionForFirstRequirement = document.Children.FirstOrDefault();
                    if (childSectionForFirstRequirement != null)
                    {
                        IDocumentPart descendantSectionForFirstRequirement =
                            childSectionForFirstRequirement.Children.FirstOrDefault();
                        if (descendantSectionForFirstRequirement != null)
                        {
                            SelectedInDocument = descendantSectionForFirstRequirement.Children.FirstOrDefault();
                        }
                    }
                }
            }
        }

        private bool SetAssessmentLevelCommandOnCanExecute(string args)
        {
            // Setting the level is allowed only for sections the strategy can assess; a null
            // section is passed through to the strategy.
            return assessmentStrategy.CanAssessSection(requirementForCurrentSection);
        }

        private void SetAssessmentLevelCommandOnExecute(string args)
        {
            // An empty argument is ignored, unlike the sub-requirement command, which throws on
            // it.
            if (string.IsNullOrEmpty(args))
            {
                return;
            }
            // The argument must be numeric text; "2" becomes 2 and selects Level2 through the
            // SelectedLevel setter, while non-numeric text makes Convert.ToInt32 throw
            // FormatException.
            int argValue = Convert.ToInt32(args);
            switch (argValue)
            {
                case 1:
                    SelectedLevel = SectionCheckLevel.Level1;
                    break;
                case 2:
                    SelectedLevel = SectionCheckLevel.Level2;
                    break;
                case 3:
                    SelectedLevel = SectionCheckLevel.Level3;
                    break;
                default:
                    // Numbers other than 1, 2 or 3, e.g. "4", throw.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private bool SetAssessmentLevelOfSubRequirementsCommandOnCanExecute(string args)
        {
            // Enabled only when the loaded section has child sections.
            return requirementForCurrentSection != null && requirementForCurrentSection.HasChildSections;
        }

        private void SetAssessmentLevelOfSubRequirementsCommandOnExecute(string args)
        {
            if (string.IsNullOrEmpty(args))
            {
                // An empty argument throws before any dialog is shown, but an unknown non-empty
                // value such as "4" is only rejected after both confirmations.
                throw new ArgumentException("args is null or empty.", "args");
            }

            if (requirementForCurrentSection == null || assessmentStrategy == null)
            {
                return;
            }
            bool result = MessageBox.Show(RequirementViewModelResource.SetLevelOfChildDescription,
                RequirementViewModelResource.SetLevelOfChildCaption,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes;

            if (!result)
            {
                return;
            }

            bool confirmationResult = MessageBox.Show(RequirementViewModelResource.SetLevelOfChildConfirmDescription,
                RequirementViewModelResource.SetLevelOfChildConfirmCaption,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes;

            if (confirmationResult)
            {
                SectionCheckLevel setToValue;
                if (args == "1")
                {
                    setToValue = SectionCheckLevel.Level1;
                }
                else if (args == "2")
                {
                    setToValue = SectionCheckLevel.Level2;
                }
                else if (args == "3")
                {
                    setToValue = SectionCheckLevel.Level3;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Unknown check level");
                }



                // Applies the level to the section and all its child sections, using the strategy,
                // then reloads the section at its new level.
                requirementForCurrentSection.SetSectionCheckLevelOfChildSectionsAndSelfTo(setToValue, assessmentStrategy);
                LoadAndSetDocument(requirementForCurrentSection.Id);
            }
        }

        private void SetData(IProject project)
        {
            // Configure the menu items.
            IRequirementRepository requirementRepository = GetRepository<IRequirementRepository>(project);
            // Without a project or repository the menu is told None, which drives the visibility
            // of the level items.
            SectionCheckLevel supportedCheckLevels = requirementRepository != null
                ? requirementRepository.SupportedCheckLevels
                : SectionCheckLevel.None;
            menuManager.SetVisibilityOfChangeChecklevelItems(supportedCheckLevels);

            // Map the data.
            documentRepository = GetRepository<IDocumentRepository>(project);
            // Null without a repository, so bindings to the verdict list see no values.
            VerdictValues = documentRepository != null ? documentRepository.GetDisplayableVerdictValues() : null;
            // Loads whatever section the mediator already has active, so a new project shows the
            // current section without waiting for a change event.
            LoadAndSetDocument(requirementMediator.ActiveSectionId);
        }

        private void UpdateStatusOfCommands()
        {
            // With no document the menu shows None instead of the last level.
            menuManager.SetAssessmentLevelValue(document != null
                ? SelectedLevel
                : SectionCheckLevel.None);
            // Asks WPF to re-query each CanExecute after the section changed; the navigation
            // commands are always enabled and are not refreshed here.
            SetAssessmentLevelCommand.RaiseCanExecuteChanged();
            ResetRequirementCommand.RaiseCanExecuteChanged();
            ResetSubRequirementToCommand.RaiseCanExecuteChanged();
            SetAssessmentLevelOfSubRequirementsCommand.RaiseCanExecuteChanged();
        }

        #endregion

    }
}
