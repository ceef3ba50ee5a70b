/*
 * Implements the dialog services on the WPF message box, the Win32 open and save file dialogs and
 * the Windows Forms print dialogs. The message box service maps its own icon and result enums onto
 * the WPF ones by name. The file services copy their properties into a new dialog on each call and
 * read the chosen paths back. The print service keeps one PrinterSettings object across calls.
 */
namespace Valrozo.ReqMan.Infrastructure.UI.Views
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Printing;
    using System.Windows;
    using Microsoft.Win32;
    using Valrozo.ReqMan.Infrastructure.UI.Source.Controllers;

    /// <summary>
    /// Shows the messages in a message box captioned with the application name.
    /// </summary>
    public class WPFMessageBoxService : IMessageBoxService
    {
        public void ShowError(string message)
        {
            Show(message, MessageBoxButton.OK, CustomDialogIcons.Error);
        }

        public void ShowInformation(string message)
        {
            Show(message, MessageBoxButton.OK, CustomDialogIcons.Information);
        }

        public CustomDialogResults ShowOkCancel(string message, CustomDialogIcons icon)
        {
            return Show(message, MessageBoxButton.OKCancel, icon);
        }

        public void ShowWarning(string message)
        {
            Show(message, MessageBoxButton.OK, CustomDialogIcons.Warning);
        }

        public CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon)
        {
            return Show(message, MessageBoxButton.YesNo, icon);
        }

        /// <summary>
        /// The icons and results carry the same names as the message box's own.
        /// </summary>
        private static CustomDialogResults Show(string message, MessageBoxButton buttons, CustomDialogIcons icon)
        {
            // Enum.Parse maps by name; None, Information, Question, Warning and Error all exist in
            // MessageBoxImage, so CustomDialogIcons.Warning becomes MessageBoxImage.Warning.
            MessageBoxResult result = MessageBox.Show(
                message,
                ProjectControllerResource.ApplicationName,
                buttons,
                (MessageBoxImage)Enum.Parse(typeof(MessageBoxImage), icon.ToString()));
            // The result maps back the same way; OK, OKCancel and YesNo can only give None, OK,
            // Cancel, Yes or No, and CustomDialogResults has all of them.
            return (CustomDialogResults)Enum.Parse(typeof(CustomDialogResults), result.ToString());
        }
    }

    public class WPFOpenFileService : IOpenFileService
    {
        public string FileName { get; private set; }

        public string[] FileNames { get; private set; }

        public string Filter { get; set; }

        public string InitialDirectory { get; set; }

        public bool MultiSelect { get; set; }

        public void SetImageFilter(bool includeImages, bool includeAllFiles)
        {
            var filters = new List<string>();
            if (includeImages)
            {
                // Each entry is a "label|patterns" pair; with both flags set the filter becomes
                // "Images|patterns|All files|*.*".
                filters.Add(string.Format("{0}|{1}", FileDialogHelperResource.Images, FileDialogHelper.STR_SupportedImageFiles));
            }

            if (includeAllFiles)
            {
                filters.Add(string.Format("{0}|*.*", FileDialogHelperResource.AllFiles));
            }

            Filter = string.Join("|", filters);
        }

        public bool? ShowDialog(Window owner)
        {
            var dialog = new OpenFileDialog
            {
                CheckFileExists = true,
                Filter = Filter,
                InitialDirectory = InitialDirectory,
                Multiselect = MultiSelect,
            };
            // Without an owner, the dialog is owned by the active window.
            bool? result = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
            // The names are read back after any outcome, not only after a successful choice.
            FileName = dialog.FileName;
            FileNames = dialog.FileNames;
            return result;
        }
    }

    public class WPFSaveFileService : ISaveFileService
    {
        public string FileName { get; set; }

        public string Filter { get; set; }

        public string InitialDirectory { get; set; }

        public bool? ShowDialog()
        {
            var dialog = new SaveFileDialog
            {
                FileName = FileName,
                Filter = Filter,
                InitialDirectory = InitialDirectory,
                OverwritePrompt = true,
            };
            bool? result = dialog.ShowDialog();
            // Unlike the open service, this one keeps the proposed FileName when the user cancels.
            if (result == true)
            {
                FileName = dialog.FileName;
            }

            return result;
        }
    }

    /// <summary>
    /// Registered once, so the printer chosen in the dialog stays chosen for later prints.
    /// </summary>
    public class WPFPrintDialogService : IPrintDialogService
    {
        /// <summary>
        /// Exposed through the interface only as object, so callers must cast it to
        /// PrinterSettings.
        /// </summary>
        private readonly PrinterSettings printerSettings = new PrinterSettings();

        object IPrintDialogService.PrinterSettings
        {
            get { return printerSettings; }
        }

        public bool ShowPrintDialog()
        {
            // On OK, the choices are stored in the shared printerSettings object; UseEXDialog
            // requests the newer Windows print dialog.
            using (var dialog = new System.Windows.Forms.PrintDialog { PrinterSettings = printerSettings, UseEXDialog = true })
            {
                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// The preview is modal: this returns only after the window closes.
        /// </summary>
        public void ShowPreviewWindow(PrintDocument document)
        {
            using (var dialog = new System.Windows.Forms.PrintPreviewDialog { Document = document })
            {
                dialog.ShowDialog();
            }
        }
    }

    public class WPFWaitService : IWaitService
    {
    }

    public class WPFLoggerService : ILoggerService
    {
    }
}
