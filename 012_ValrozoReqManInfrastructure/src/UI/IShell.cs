/*
 * Declares the main window contract: showing it, toggling its main view, and wiring commands to
 * bar items found by name.
 */
using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using Microsoft.Practices.Prism;
using Valrozo.ReqMan.Infrastructure;

namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// Shell Window interface declaration
    /// </summary>
    public interface IShell
    {
        bool MainViewVisible { get;set; }

        void BindCommandToBarItem(string barItemName, ICommand command, object commandParameter = null);

        /// <summary>
        /// Returns object, so callers must cast the bar manager to its concrete type.
        /// </summary>
        object GetBarManager();

        void Show();

    }
}
