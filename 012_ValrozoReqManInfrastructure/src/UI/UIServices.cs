namespace Valrozo.ReqMan.Infrastructure
{
    using System.Windows;

    /// <summary>
    /// Asks the user for one or more files to open.
    /// </summary>
    public interface IOpenFileService
    {
        /// <summary>
        /// The chosen file; the first one when several were chosen.
        /// </summary>
        string FileName { get; }

        string[] FileNames { get; }

        /// <summary>
        /// "label|patterns" pairs joined with "|", as the standard file dialog expects.
        /// </summary>
        string Filter { get; set; }

        string InitialDirectory { get; set; }

        bool MultiSelect { get; set; }

        /// <summary>
        /// Sets the filter to the supported image files and, when asked, to all files.
        /// </summary>
        void SetImageFilter(bool includeImages, bool includeAllFiles);

        /// <summary>
        /// True when the user chose a file, false or null when the dialog was cancelled.
        /// </summary>
        bool? ShowDialog(Window owner);
    }

    /// <summary>
    /// Service the application registers for showing that work is in progress.
    /// </summary>
    public interface IWaitService
    {
    }

    /// <summary>
    /// Service the application registers for logging.
    /// </summary>
    public interface ILoggerService
    {
    }

    /// <summary>
    /// Lets the user pick the checklist library of a new project; null when the user cancels.
    /// </summary>
    public interface ILibrarySelectionService
    {
        Valrozo.ReqMan.Model.LibraryCatalogEntry Select();
    }
}
