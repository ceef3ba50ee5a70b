/*
 * Checks that actions persist with a project through ApplicationHost's save and open. AddAction
 * puts a person, a priority and an action linked to both into a project's repositories. An opened
 * action must point at the very priority and person objects of the reopened repositories, and
 * deleting either one leaves that reference null after a save and reopen. Create only makes an
 * action with a new id; the action joins the repository only when it is added to GetAll().
 */
namespace Valrozo.ReqMan.Actions.Tests
{
    using System;
    using System.Linq;
    using CommonServiceLocator;
    using Valrozo.ReqMan.Actions.Model;
    using Valrozo.ReqMan.Infrastructure.Tests;
    using Valrozo.ReqMan.Model;
    using Xunit;

    public class ActionRepositoryTests
    {
        private readonly ApplicationHost host = new ApplicationHost();

        public ActionRepositoryTests()
        {
            // The action model is registered on the host's container before any project is made,
            // so new projects have an IActionRepository.
            new ActionModelModule(host.Container);
        }

        [Fact]
        public void ActionsWithTheirPriorityAndPersonAreSavedAndOpenedWithTheProject()
        {
            var project = host.New(host.ShippedLibrary, "Press");
            var action = AddAction(project.ProjectServiceLocator, "s1", "Fit a guard", "High", "Ann Smith");
            action.Completed = true;
            host.Save(project);

            // Opening by connection string gives a fresh locator, and every check below uses it,
            // so nothing is read from the in-memory project.
            var locator = host.Open(project.ProjectDataConnectionString).ProjectServiceLocator;

            var opened = locator.GetInstance<IActionRepository>().GetAll().Single();
            Assert.Equal(action.Id, opened.Id);
            Assert.Equal("Fit a guard", opened.Description);
            Assert.True(opened.Completed);
            Assert.Equal("s1", opened.RequirementId);
            // In the shipped library, requirement s1 is numbered 1.
            Assert.Equal("1", opened.RequirementNumber);
            // Assert.Same requires the opened action's priority to be the object in the reopened
            // repository, not a copy with equal values.
            Assert.Same(locator.GetInstance<IPriorityRepository>().GetAll().Single(), opened.Priority);
            Assert.Equal("High", opened.Priority.Title);
            Assert.Same(locator.GetInstance<IPersonRepository>().GetAll().Single(), opened.ResponsiblePerson);
        }

        [Fact]
        public void DeletingAPriorityOrPersonInUseLeavesTheActionWithoutItAndTheProjectStillSaves()
        {
            var project = host.New(host.ShippedLibrary, "Press");
            var locator = project.ProjectServiceLocator;
            AddAction(locator, "s1", "Fit a guard", "High", "Ann Smith");

            var priorities = locator.GetInstance<IPriorityRepository>().GetAll();
            // Single() requires the helper's priority and person to be the only ones, so these
            // removals take exactly the ones the action uses.
            priorities.Remove(priorities.Single());
            var persons = locator.GetInstance<IPersonRepository>().GetAll();
            persons.Remove(persons.Single());
            host.Save(project);

            var opened = host.Open(project.ProjectDataConnectionString).ProjectServiceLocator.GetInstance<IActionRepository>().GetAll().Single();
            // After reopening, the action's priority and person are null, while its own fields
            // remain.
            Assert.Null(opened.Priority);
            Assert.Null(opened.ResponsiblePerson);
            Assert.Equal("Fit a guard", opened.Description);
        }

        [Fact]
        public void ActionMadeOutsideARequirementHasNoRequirementNumberAndIsNotAddedUntilAsked()
        {
            var project = host.New(host.ShippedLibrary, "Press");
            var actions = project.ProjectServiceLocator.GetInstance<IActionRepository>();

            // A null requirement id leaves RequirementNumber null, yet Create still gives the
            // action a non-empty Id.
            var action = actions.Create(null);

            Assert.Null(action.RequirementNumber);
            Assert.False(string.IsNullOrEmpty(action.Id));
            Assert.Empty(actions.GetAll());
        }

        internal static ActionItem AddAction(IServiceLocator locator, string requirementId, string description, string priority, string person)
        {
            // The person string must contain a space. With a one-word name, names[1] throws
            // IndexOutOfRangeException, and only the first two words are kept, so "Ann Smith"
            // becomes Ann and Smith.
            var names = person.Split(' ');
            var responsible = new Person { Id = Guid.NewGuid().ToString(), FirstName = names[0], LastName = names[1] };
            locator.GetInstance<IPersonRepository>().GetAll().Add(responsible);
            // Every priority made here has Value 1, so a test that needs another order adds its
            // own priority with a different Value.
            var level = new Priority { Id = Guid.NewGuid().ToString(), Description = priority, Value = 1 };
            locator.GetInstance<IPriorityRepository>().GetAll().Add(level);
            var actions = locator.GetInstance<IActionRepository>();
            var action = actions.Create(requirementId);
            action.Description = description;
            action.Priority = level;
            action.ResponsiblePerson = responsible;
            // Adding to GetAll() is what stores the action; Create alone leaves the repository
            // empty.
            actions.GetAll().Add(action);
            return action;
        }
    }
}
