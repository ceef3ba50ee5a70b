/*
 * Main window that gives the rest of the program its menu bar manager and main region through
 * IShell, and controls whether the application may close. The window size or maximized state is
 * applied in the constructor and again whenever ShowFullScreenOnStartup is set. On closing, it
 * resolves the project controller and event aggregator from the Unity container. If the current
 * document closes, it publishes ApplicationClosingEvent; otherwise it cancels the close. Commands
 * are attached to bar items by item name.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using Microsoft.Practices.Prism.Events;
using Unity;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;

namespace Valrozo.ReqMan.App.Wpf
{
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly",
        MessageId = "guiBarManager")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly",
        MessageId = "BarManager")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class Shell : DXWindow, IShell
    {
        #region Fields

        /// <summary>
        /// Used only in Shell_Closing, to resolve the project controller and event aggregator when
        /// the window closes.
        /// </summary>
        private readonly IUnityContainer container;

        #endregion

        #region Constructors

        public Shell(IUnityContainer container)
        {
            Contract.Requires(container != null, "container is null.");

            this.container = container;

            // Runs before InitializeComponent while showFullScreenOnStartup is still false, so the
            // default 1000 x 750 centered layout is applied first.
            SetWindowState();
            InitializeComponent();

            Closing += Shell_Closing;
        }
        
        #endregion
        
        #region Properties 

        #region ShowFullScreenOnStartup

        /// <summary>
        /// Defaults to false, so the window starts in the fixed-size layout until the setter
        /// changes it.
        /// </summary>
        private bool showFullScreenOnStartup;

        /// <summary>
        /// Set by the bootstrapper after the constructor and before the window is shown, so the
        /// window state is applied again here.
        /// </summary>
        public bool ShowFullScreenOnStartup
        {
            get { return showFullScreenOnStartup; }
            set
            {
                showFullScreenOnStartup = value;
                SetWindowState();
            }
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// The handler removes itself after the first GotFocus, so the workaround runs once per
        /// window.
        /// </summary>
        public void ApplyUIAutomationWorkaround()
        {
            // Don't remove the following statement! Needed for work with AutomationTests.
            GotFocus += Shell_GotFocus;
        }

        private void Shell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Disable ScreenTips to avoid failing of AutomationTest (WPFMenu.SelectItem)
            // "Test result: Failed. The menu did not become visible after clicking on item Edit. Source: AriesBarElement..."
            guiBarManager.ShowScreenTips = false;

            // Without this workaround AutomationTests will fail!                    
            AutomationElement.RootElement.FindFirst(TreeScope.Children, new PropertyCondition(AutomationElement.NameProperty, "Doesn't matter"));
            ((Window)sender).GotFocus -= Shell_GotFocus;
        }

        #endregion

        #region IShell Members

        public bool MainViewVisible
        {
            get
            {
                // Reads true only for Visible; both Hidden and Collapsed read as false.
                return MainRegion.Visibility == Visibility.Visible;
            }
            set
            {
                // Hidden keeps the region's layout space, unlike Collapsed.
                MainRegion.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public void BindCommandToBarItem(string barItemName, ICommand command, object commandParameter = null)
        {
            // The name must match a bar item defined in the window's XAML.
            BarItem barItem = guiBarManager.Items[barItemName];
            barItem.Command = command;
            barItem.CommandParameter = commandParameter;
        }

        #endregion

        #region GetBarManager
        
        /// <summary>
        /// Returns the DevExpress bar manager typed as object; callers must cast it.
        /// </summary>
        public object GetBarManager()
        {
            return guiBarManager;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// For example, when ShowFullScreenOnStartup is true the window is maximized and Width and
        /// Height are left untouched; when it is false the window is 1000 x 750 and centered.
        /// </summary>
        private void SetWindowState()
        {
            if (ShowFullScreenOnStartup)
            {
                WindowState = WindowState.Maximized;
                return;
            }

            Width = 1000;
            Height = 750;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        void Shell_Closing(object sender, CancelEventArgs e)
        {
            IProjectController projectController =
                container.Resolve<IProjectController>();
            IEventAggregator eventAggregator =
                container.Resolve<IEventAggregator>();

            // The project controller decides whether closing may go ahead; a false result sets
            // e.Cancel so the window stays open.
            bool canClose = projectController.TryCloseCurrentDocument();
            if (canClose)
            {
                // Subscribers are told about the shutdown only after the current document has
                // closed successfully.
                eventAggregator.GetEvent<ApplicationClosingEvent>().Publish(CompositeEventArgs.Empty);
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void BarStaticItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens the settings file at PathHelper.SettingsPath in Notepad as a separate process.
            System.Diagnostics.Process.Start("Notepad.exe", PathHelper.SettingsPath);
        }

        #endregion

    }
}
