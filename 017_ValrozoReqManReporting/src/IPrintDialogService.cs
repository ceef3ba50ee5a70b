namespace Valrozo.ReqMan.Infrastructure
{
    using System.Drawing.Printing;

    /// <summary>
    /// Asks for the printer and shows the print preview of a report.
    /// </summary>
    public interface IPrintDialogService
    {
        /// <summary>
        /// The printer settings chosen in the print dialog.
        /// </summary>
        object PrinterSettings { get; }

        /// <summary>
        /// Returns false when the user cancels the dialog.
        /// </summary>
        bool ShowPrintDialog();

        void ShowPreviewWindow(PrintDocument document);
    }
}
