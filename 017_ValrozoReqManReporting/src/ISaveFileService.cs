namespace Valrozo.ReqMan.Infrastructure
{
    /// <summary>
    /// Asks the user where to save a file.
    /// </summary>
    public interface ISaveFileService
    {
        /// <summary>
        /// The proposed file name before the dialog, the chosen one after it.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// "label|patterns" pairs joined with "|", as the standard file dialog expects.
        /// </summary>
        string Filter { get; set; }

        string InitialDirectory { get; set; }

        /// <summary>
        /// True when the user chose a file, false or null when the dialog was cancelled.
        /// </summary>
        bool? ShowDialog();
    }
}
