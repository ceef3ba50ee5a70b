/*
 * Exposes get-only Prism commands for creating, opening, saving, closing the project and exiting,
 * plus a direct close call returning bool, so views can bind without knowing the implementation.
 */
using Microsoft.Practices.Prism.Commands;

namespace Valrozo.ReqMan.Infrastructure
{
    /// <summary>
    /// Commands for handling the current project
    /// </summary>
    public interface IProjectController
    {
        DelegateCommand CloseCurrentProjectCommand { get; }

        DelegateCommand ExitCommand { get; }

        DelegateCommand NewProjectCommand { get; }

        DelegateCommand OpenProjectCommand { get; }

        /// <summary>
        /// The only parameterized command here; its string argument is passed to the command's
        /// execute and can-execute handlers.
        /// </summary>
        DelegateCommand<string> OpenProjectWithFileNameCommand { get; }

        DelegateCommand SaveCurrentProjectAsCommand { get; }

        DelegateCommand SaveCurrentProjectCommand { get; }

        /// <summary>
        /// Unlike the commands, this is called directly and gives back a bool the caller can branch
        /// on.
        /// </summary>
        bool TryCloseCurrentDocument();
    }
}
