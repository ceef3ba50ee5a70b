/*
 * Checks ActionEditViewModel as an edit buffer. SetItem loads an action, and property changes stay
 * in the view model until CommitChanges copies them to the action. The priority and person lists
 * come from the repositories passed at construction, in sorted order. Items added to those
 * repositories after construction but before SetItem still appear, so the lists do not reflect the
 * repositories only as they were when the model was built.
 */
namespace Valrozo.ReqMan.Actions.Tests
{
    using System;
    using System.Linq;
    using Valrozo.ReqMan.Actions.Model;
    using Valrozo.ReqMan.Actions.Wpf;
    using Valrozo.ReqMan.Infrastructure.Tests;
    using Valrozo.ReqMan.Model;
    using Xunit;

    public class ActionEditViewModelTests
    {
        [Fact]
        public void EditedValuesReachTheActionOnlyOnCommitAndTheListsStaySorted()
        {
            var host = new ApplicationHost();
            new ActionModelModule(host.Container);
            var locator = host.New(host.ShippedLibrary, "Press").ProjectServiceLocator;
            var action = ActionRepositoryTests.AddAction(locator, "s1", "Fit a guard", "High", "Ann Smith");
            // Value 0 sorts below the Value 1 that AddAction gives High, so Low lists first even
            // though it is later alphabetically.
            var low = new Priority { Id = Guid.NewGuid().ToString(), Description = "Low", Value = 0 };
            var model = new ActionEditViewModel(locator.GetInstance<IPriorityRepository>(), locator.GetInstance<IPersonRepository>());
            locator.GetInstance<IPriorityRepository>().GetAll().Add(low);
            locator.GetInstance<IPersonRepository>().GetAll().Add(new Person { Id = Guid.NewGuid().ToString(), FirstName = "Adam" });

            model.SetItem(action);
            model.Description = "Fit a fixed guard";
            model.Priority = low;
            model.Completed = true;

            // Before commit, the action still has its old description.
            Assert.Equal("Fit a guard", action.Description);
            Assert.Equal(new[] { "Low", "High" }, model.Priorities.Select(priority => priority.Title));
            Assert.Equal(new[] { "Adam", "Ann Smith" }, model.Persons.Select(person => person.FullName));
            model.CommitChanges();
            Assert.Equal("Fit a fixed guard", action.Description);
            Assert.Same(low, action.Priority);
            Assert.True(action.Completed);
            // The person was never edited, so commit keeps Ann Smith as responsible.
            Assert.Equal("Ann Smith", action.ResponsiblePerson.FullName);
        }
    }
}
