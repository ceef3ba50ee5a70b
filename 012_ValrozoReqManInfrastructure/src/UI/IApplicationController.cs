/*
 * Declares get-only Prism commands for opening the about, help, options and registration windows.
 */
using Microsoft.Practices.Prism.Commands;

namespace Valrozo.ReqMan.Infrastructure.UI
{
    public interface IApplicationController
    {
        /// <summary>
        /// Every command is typed on EmptyCommandParameter instead of being a parameterless
        /// DelegateCommand.
        /// </summary>
        DelegateCommand<EmptyCommandParameter> ShowAboutWindowCommand { get; }
        DelegateCommand<EmptyCommandParameter> ShowHelpCommand { get; }

        DelegateCommand<EmptyCommandParameter> ShowOptionFormCommand { get; }

        DelegateCommand<EmptyCommandParameter> ShowRegistrationFormCommand { get; }
    }
}
