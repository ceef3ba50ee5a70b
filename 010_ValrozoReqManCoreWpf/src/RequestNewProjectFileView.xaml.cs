/*
 * WPF control for requesting a new project file, bound to its view model through DataContext.
 */
namespace Valrozo.ReqMan.Core.Wpf {
  using System.Diagnostics.Contracts;

  public partial class RequestNewProjectFileView : System.Windows.Controls.UserControl  {
    public RequestNewProjectFileView() {
      InitializeComponent();
    }

    /// <summary>
    /// Chaining to the parameterless constructor loads the XAML before the view model is bound.
    /// </summary>
    public RequestNewProjectFileView(RequestNewProjectFileViewModel viewModel) : this() {
      Contract.Requires<System.ArgumentNullException>(viewModel != null, "viewModel is null.");
      DataContext = viewModel;
    }
  }
}
