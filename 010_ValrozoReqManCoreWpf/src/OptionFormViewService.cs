/*
 * Opens the options form as a modal dialog owned by the application's main window. Each call gets
 * the view from the injected factory and wraps it in an EditWindowModel with a title, an icon and
 * a 450 by 300 minimum size. On OK it runs the view model's composite save command and then tells
 * the user a restart is needed. Cancel does nothing.
 */
using System.Windows;

namespace Valrozo.ReqMan.Core.Wpf
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using Microsoft.Practices.Prism.Events;
    using Infrastructure;
    using Infrastructure.UI;

    public class OptionFormViewService : IOptionFormService
    {
        /// <summary>
        /// Factory called once per ShowOptionsForm to supply the view shown in the dialog.
        /// </summary>
        private readonly Func<OptionFormView> getOptionFormView;
        
        private readonly IMessageBoxService messageBoxService;
        /// <summary>
        /// Pack URI of the wrench image resource, used as the window icon.
        /// </summary>
        private const string STR_IconUri = "pack://application:,,,/Valrozo.ReqMan.Core.Wpf;component/source/images/wrench.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionFormViewService"/> class.
        /// </summary>
        public OptionFormViewService(
            IEventAggregator eventAggregator, 
            IMessageBoxService messageBoxService,
            Func<OptionFormView> getOptionFormView)
        {
            Contract.Requires(eventAggregator != null, "eventAggregator is null.");
            Contract.Requires(messageBoxService != null, "messageBoxService is null.");
            Contract.Requires(getOptionFormView != null, "getOptionFormView is null.");

            this.messageBoxService = messageBoxService;
            this.getOptionFormView = getOptionFormView;
        }

        public void ShowOptionsForm()
        {
            var size = GetMinimumSizeOfEditItemWindow();
            var optionsForm = this.getOptionFormView() as OptionFormView;

            var windowModel = new EditWindowModel
                                  {
                                      Title = OptionsFormResource.Options,
                                      View = optionsForm,
                                      MinWidth = size.Width,
                                      MinHeight = size.Height,
                                      WindowIconUri = STR_IconUri,
                                      OnOkCallback = () =>
                                          {
                                              (optionsForm.DataContext as OptionFormViewModel).
                                                  SaveAllOptionsCommand.Execute(null);

                                              this.messageBoxService.ShowInformation(
                                                  OptionsFormResource.RestartMessage);
                                          },
                                      OnCancelCallback = () =>
                                          {
                                          }
                                  };

            var newItemWindow = new EditWindow(windowModel) {Owner = Application.Current.MainWindow};
            // Blocks until the dialog is dismissed; Close follows once ShowDialog returns.
            newItemWindow.ShowDialog();
            newItemWindow.Close();
        }

        private static Size GetMinimumSizeOfEditItemWindow()
        {
            // Minimum window size in device-independent units, copied into MinWidth and MinHeight.
            return new Size(450, 300);
        }
    }
}
