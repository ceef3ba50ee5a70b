using System.Windows;

namespace TelServer.Commands
{
    public abstract partial class CommandBase<T>
    {
        /// <summary>
        /// The window that holds the command parameter (the tray icon, or the window itself), or
        /// null when the parameter is no element of a window.
        /// </summary>
        protected Window GetTaskbarWindow(object commandParameter)
        {
            DependencyObject element = commandParameter as DependencyObject;
            return element == null ? null : Window.GetWindow(element);
        }
    }
}
