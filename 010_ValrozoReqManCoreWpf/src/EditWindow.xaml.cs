using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;

namespace Valrozo.ReqMan.Core.Wpf
{
    /// <summary>
    /// Represents the edit window for an <see cref="EditWindowModel"/>.
    /// </summary>
    public partial class EditWindow : DXWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditWindow"/> class.
        /// </summary>
        public EditWindow()
        {
            InitializeComponent();
            // Sizing waits until Loaded, after the bindings have applied MinWidth and MinHeight
            // from the model.
            Loaded += SetSizeHack;
        }

        private void SetSizeHack(object sender, RoutedEventArgs e)
        {
            // Size the form before it is shown for it to appear in the middle of the screen
            Width = MinWidth;
            Height = MinHeight;
            var r = SystemParameters.WorkArea;
            // The window is centered in the work area. For example, a 1920x1040 work area with a
            // 600x400 window gives Left 660 and Top 320.
            Left = (r.Width - Width) / 2;
            Top = (r.Height - Height) / 2;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditWindow"/> class.
        /// </summary>
        /// <param name="viewModel">Represents the main view model <see cref="EditWindowModel"/>.</param>
        public EditWindow(EditWindowModel viewModel)
            : this()
        {
            System.Diagnostics.Contracts.Contract.Requires(viewModel != null, "viewModel is null.");

            DataContext = viewModel;
            // The model decides when editing ends, and this handler closes the window. The lambda
            // also keeps the window reachable from the model's event.
            viewModel.FinishEditingEvent += (sender, e) => Close();
            Owner = Application.Current.MainWindow;
        }
    }
}
