/*
 * List view model for persons. It fills the grid with every person from the current project's
 * person repository, creates persons with a fresh GUID string as Id, and edits them through
 * PersonEditView in a window of at least 350 by 175. Static properties provide the header and
 * column titles from resources.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
  using System;
  using Valrozo.ReqMan.Infrastructure;
  using Valrozo.ReqMan.Model;
  using Microsoft.Practices.Prism.Events;

  public class PersonListViewModel : ListViewModel<Person>
  {
    #region Constructors and Destructors

    public PersonListViewModel(IEventAggregator eventAggregator, IUserSession userSession)
      : base(eventAggregator, userSession)
    {
    }
    #endregion

    #region Public Properties

    public static string FirstNamePropertyTitle
    {
      get
      {
        return PersonResource.FirstNamePropertyTitle;
      }
    }

    public static string HeaderInfo
    {
      get
      {
        return PersonResource.Persons;
      }
    }

    public static string LastNamePropertyTitle
    {
      get
      {
        return PersonResource.LastNamePropertyTitle;
      }
    }

    public static string CompanyNamePropertyTitle
    {
      get
      {
        return PersonResource.CompanyNamePropertyTitle;
      }
    }
    #endregion

    #region Methods

    protected override Person CreateNewItem()
    {
      // The Id is assigned at creation, so the edit window already works on an identified person,
      // which enters the grid only on OK.
      return new Person() { Id = Guid.NewGuid().ToString() };
    }

    protected override Type GetEditItemViewType()
    {
      return typeof(PersonEditView);
    }

    protected override string GetItemName()
    {
      return PersonResource.Person;
    }

    protected override System.Windows.Size GetMinimumSizeOfEditItemWindow()
    {
      return new System.Windows.Size(350, 175);
    }

    protected override void SetData(IProject project)
    {
      var repo = GetRepository<IPersonRepository>(project);
      // With no project, or no repository resolved, the grid is cleared. Otherwise GetAll's result
      // must implement IList, or SetGridItems throws.
      this.SetGridItems(repo == null ? null : repo.GetAll());
    }
    #endregion
  }
}
