/*
 * Checks that the project commands of ProjectController follow the session's current project. With
 * no project, only new and open can run. Once a project is set, close and export can run, but save
 * as needs a project that has a data connection string. The controller gets a session double that
 * raises its change event on each assignment, and a container holding one shared event aggregator
 * and a shell double.
 */
namespace Valrozo.ReqMan.Infrastructure.UI.Tests
{
    using Microsoft.Practices.Prism.Events;
    using Unity;
    using Unity.Lifetime;
    using Xunit;

    public class ProjectControllerTests
    {
        [Fact]
        public void ProjectCommandsFollowTheCurrentProject()
        {
            var session = new TestSession();
            var container = new UnityContainer();
            // A container-controlled lifetime makes each resolve return the same aggregator, so
            // every publisher and subscriber shares one instance.
            container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            container.RegisterInstance<IShell>(new TestShell());

            var controller = new ProjectController(session, new TestRegionManager(), container);
            int saveStateChanges = 0;
            // Counting starts here, so only the two project assignments below add to it, and
            // together they are expected to raise it exactly twice.
            controller.SaveCurrentProjectCommand.CanExecuteChanged += (sender, e) => saveStateChanges++;

            Assert.True(controller.NewProjectCommand.CanExecute());
            Assert.True(controller.OpenProjectCommand.CanExecute());
            Assert.False(controller.SaveCurrentProjectCommand.CanExecute());
            Assert.False(controller.CloseCurrentProjectCommand.CanExecute());
            Assert.False(controller.PrintCommand.CanExecute());

            session.CurrentProject = new TestProject();
            Assert.True(controller.CloseCurrentProjectCommand.CanExecute());
            Assert.True(controller.ExportToHtmlCommand.CanExecute());
            Assert.False(controller.SaveCurrentProjectAsCommand.CanExecute());

            session.CurrentProject = new TestProject { ProjectDataConnectionString = "Plan.rpf" };
            Assert.True(controller.SaveCurrentProjectCommand.CanExecute());
            Assert.True(controller.SaveCurrentProjectAsCommand.CanExecute());
            Assert.Equal(2, saveStateChanges);
        }
    }
}
