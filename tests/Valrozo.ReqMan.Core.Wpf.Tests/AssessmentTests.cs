/*
 * Runs the assessment view models against a project from the shipped library. The view models
 * share one RequirementMediator, so a selection or verdict set through one of them shows up in the
 * others. Each test gets a new host, project and requirement view, because xUnit builds a new
 * instance per test. The menu is replaced by a recorder, and messages go through the host, so
 * tests read back the level that was shown and the dialog texts.
 */
namespace Valrozo.ReqMan.Core.Wpf.Tests
{
    using System.Linq;
    using Microsoft.Practices.Prism.Events;
    using Unity;
    using Valrozo.Process;
    using Valrozo.ReqMan.Core.Wpf.Views;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Infrastructure.Tests;
    using Valrozo.ReqMan.Model;
    using Xunit;

    /// <summary>
    /// The assessment workspace's view models on a project made from the shipped library, joined
    /// through one requirement mediator as the program joins them.
    /// </summary>
    public class AssessmentTests
    {
        private readonly ApplicationHost host = new ApplicationHost();
        private readonly IEventAggregator eventAggregator;
        private readonly RequirementMediator mediator = new RequirementMediator();
        /// <summary>
        /// Records what the requirement view shows on the menu, such as the level read back in
        /// LevelButtonSetsTheActiveSectionsLevel.
        /// </summary>
        private readonly MenuRecorder menu = new MenuRecorder();
        private readonly IProject project;
        private readonly IRequirementRepository requirements;
        private readonly RequirementViewModel requirementView;

        public AssessmentTests()
        {
            project = host.New(host.ShippedLibrary, "Press");
            // The repository is taken from the project's own service locator, so reads see the
            // same requirements the view models change.
            requirements = project.ProjectServiceLocator.GetInstance<IRequirementRepository>();
            eventAggregator = host.Container.Resolve<IEventAggregator>();
            requirementView = new RequirementViewModel(eventAggregator, host.Session, mediator,
                host.Container.Resolve<IAssessmentStrategy>(), menu, host.Container.Resolve<ITaskManager>());
        }

        [Fact]
        public void TreeAndRequirementViewFollowTheActiveSection()
        {
            var navigation = new RequirementNavigationViewModel(eventAggregator, host.Session, mediator, menu);

            // Selecting the first tree item sets the mediator's active section, which the
            // requirement view then follows.
            navigation.Selected = navigation.Items.First();
            var section = requirements.GetRequirement(mediator.ActiveSectionId);
            Assert.Equal(navigation.Selected.Id, section.Id);
            Assert.NotNull(requirementView.SelectedInDocument);
            Assert.Equal(requirementView.SelectedInDocument.Id, mediator.ActiveRequirementId);

            requirementView.NavigateNextRequirement.Execute(null);
            // Moving next in the requirement view must move the tree's selection to the section's
            // NextSection.
            Assert.Equal(section.NextSection.Id, navigation.Selected.Id);

            requirementView.NavigatePreviousRequirement.Execute(null);
            Assert.Equal(section.Id, navigation.Selected.Id);
        }

        [Fact]
        public void VerdictAndMotivationOfTheSelectedItemAreSavedWithTheProject()
        {
            var verdictView = new VerdictViewModel(eventAggregator, host.Session, mediator);
            mediator.ActiveSectionId = "s1";

            // The verdict is set through the requirement view but read through the verdict view;
            // the two are linked only by the shared mediator.
            requirementView.VerdictForCurrentlySelectedItem = VerdictValue.No;
            verdictView.MotivationText = "Guard missing";
            Assert.Equal(VerdictValue.No, verdictView.Verdict);

            host.Save(project);
            // After saving and reopening from the connection string, the same verdict view must
            // show the stored verdict and motivation.
            host.Open(project.ProjectDataConnectionString);
            Assert.Equal(VerdictValue.No.Id, verdictView.Verdict.Id);
            Assert.Equal("Guard missing", verdictView.MotivationText);
        }

        [Fact]
        public void LevelButtonSetsTheActiveSectionsLevel()
        {
            mediator.ActiveSectionId = "s1";

            // The level is passed to the command as the string "2".
            requirementView.SetAssessmentLevelCommand.Execute("2");

            Assert.Equal(SectionCheckLevel.Level2, requirements.GetRequirement("s1").SectionCheckLevel);
            Assert.Equal(SectionCheckLevel.Level2, requirementView.SelectedLevel);
            Assert.Equal(SectionCheckLevel.Level2, menu.ShownLevel);
            // The section has no verdicts, so the change needs no question and no message is
            // shown.
            Assert.Empty(host.Messages.Shown);
        }

        [Theory]
        [InlineData(CustomDialogResults.Yes, SectionCheckLevel.Level2, 2, TaskReturnTypes.OK)]
        [InlineData(CustomDialogResults.No, SectionCheckLevel.Level1, 1, TaskReturnTypes.Cancel)]
        public void LevelChangeThatDropsVerdictsIsAskedForAndFollowedUp(CustomDialogResults answer, SectionCheckLevel level, int messages, TaskReturnTypes result)
        {
            var section = requirements.GetRequirement("s1");
            // A verdict on the section makes the level change one that would drop verdicts, so the
            // task must ask first.
            section.Add(new Verdict { Value = VerdictValue.Yes });
            host.Messages.Answer = answer;
            var caller = new CallingTask();

            // The task reports its result by calling Continue on the caller. Answering Yes changes
            // the level, removes the verdicts and shows a second message. Answering No keeps
            // Level1 and the verdicts and returns Cancel.
            host.Container.Resolve<ITaskManager>().Run(caller, ChangeCheckLevelTasks.ChangeCheckLevelOfSection, section, SectionCheckLevel.Level2);

            Assert.Equal(result, caller.Returned);
            Assert.Equal(level, section.SectionCheckLevel);
            Assert.Equal(messages, host.Messages.Shown.Count);
            Assert.StartsWith("Changing a requirement from Level 1 to Level 2", host.Messages.Shown[0]);
            Assert.Equal(answer == CustomDialogResults.Yes, section.Verdicts.Count() == 0);
        }

        /// <summary>
        /// A minimal caller whose only job is to record the result passed to Continue; Returned
        /// stays null if Continue is never called.
        /// </summary>
        private sealed class CallingTask : ITask
        {
            public TaskReturnTypes? Returned;

            public Tasks Name { get { return null; } }

            public ITask Origin { get { return null; } }

            public void Continue(Tasks finishedTask, TaskReturnTypes returns, params object[] p) { Returned = returns; }

            public void Start(params object[] p) { }

            public TaskReturnTypes ValidatePreconditions(params object[] p) { return TaskReturnTypes.None; }
        }
    }
}
