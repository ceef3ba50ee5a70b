/*
 * WPF control listing people, whose constructor binds the given view model as DataContext after
 * the XAML is loaded.
 */
namespace Valrozo.ReqMan.Core.Wpf {
  using System.Diagnostics.Contracts;
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for PersonListView.xaml
  /// </summary>
  public partial class PersonListView : UserControl {
    public PersonListView() {
      InitializeComponent();
    }

    public PersonListView(PersonListViewModel viewModel)
      : this() {
      // A null view model is rejected with ArgumentNullException.
      Contract.Requires<System.ArgumentNullException>(viewModel != null, "viewModel is null.");
      DataContext = viewModel;
    }
  }
}
