/*
 * WPF control for editing a Person, whose bound view model is read back from DataContext.
 */
namespace Valrozo.ReqMan.Core.Wpf {
  using System.Diagnostics.Contracts;
  using System.Windows.Controls;
  using Valrozo.ReqMan.Model;

  public partial class PersonEditView : UserControl, IEditItemView<Person> {
    public PersonEditView() {
      InitializeComponent();
    }

    public PersonEditView(PersonEditViewModel viewModel) : this() {
      DataContext = viewModel;
    }

    public IEditItemViewModel<Person> ViewModel {
      get {
        // Returns null when DataContext is unset or is not an edit view model for Person.
        return DataContext as IEditItemViewModel<Person>;
      }
    }
  }
}
