/*
 * Edits a Person through three plain string properties: loading copies FirstName, LastName and
 * CompanyName from the person into this view model, and committing copies them back. Static
 * properties supply the field labels from resources.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
  using Valrozo.ReqMan.Model;

  public class PersonEditViewModel : EditItemViewModel<Person>
  {
    #region Public Properties

    public static string FirstNamePropertyTitle
    {
      get
      {
        return PersonResource.FirstNamePropertyTitle;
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

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string CompanyName { get; set; }
    #endregion

    #region Methods

    protected override void SetItemFromModel(Person item)
    {
      // A null target is ignored, so the commit is a no-op.
      if (item == null)
        return;

      item.FirstName = this.FirstName;
      item.LastName = this.LastName;
      item.CompanyName = this.CompanyName;
    }

    protected override void SetModelFromItem(Person item)
    {
      // A null source clears all three fields instead of failing.
      this.FirstName = item == null ? null : item.FirstName;
      this.LastName = item == null ? null : item.LastName;
      this.CompanyName = item == null ? null : item.CompanyName;
    }
    #endregion
  }
}
