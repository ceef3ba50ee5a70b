/*
 * Wraps the Windows Forms open and save file dialogs and remembers one last-used folder for each
 * of three kinds of file: project files, source images and exported images. The folders live in
 * static fields, so every caller in the process shares them, and the static constructor seeds them
 * with the user's documents and pictures folders. Each kind-specific method builds a filter, calls
 * GetOpenLocation or GetSaveLocation, and stores the chosen file's folder only when IsValidPath
 * accepts the result. Every method returns the chosen full path, or null when the dialog is
 * cancelled.
 */
namespace Valrozo.ReqMan.Infrastructure.UI {
    using System;
    using System.IO;
    using System.Windows;
    using Valrozo.ReqMan.Infrastructure.UI.Source.Controllers;
    using System.Windows.Forms;

    public static class FileDialogHelper {
        /// <summary>
        /// Stored without a leading dot: the filter adds "*." to form "*.rpf", and DefaultExt takes
        /// the bare extension.
        /// </summary>
        const string STR_ProjectExtention = "rpf";
        /// <summary>
        /// This is the pattern half of a filter; the methods prefix it with a resource description
        /// and a bar to form "description|patterns".
        /// </summary>
        internal const string STR_SupportedImageFiles = "*.png;*.bmp;*.gif;*.jpg;*.tif;*wmp";

        /// <summary>
        /// Only successful selections update these fields. A cancelled dialog leaves them
        /// unchanged, so the next dialog reopens in the same folder.
        /// </summary>
        static string lastBaseImageLocation;
        static string lastExportImageLocation;
        static string lastProjectLocation;

        static FileDialogHelper() {
            lastProjectLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            lastBaseImageLocation = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            lastExportImageLocation = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        public static string GetImageOpenLocation() {
            // A null default extension sends GetOpenLocation down its plain branch, so no
            // extension is added.
            string filename = FileDialogHelper.GetOpenLocation(string.Format("{0}|{1}", FileDialogHelperResource.Images, STR_SupportedImageFiles), null, lastBaseImageLocation);
            if (FileDialogHelper.IsValidPath(filename)) {
                lastBaseImageLocation = Path.GetDirectoryName(filename);
            }
            return filename;
        }

        /// <summary>
        /// The caller's filter must use the "description|pattern" form. Windows Forms rejects a
        /// malformed filter with an ArgumentException when it is assigned.
        /// </summary>
        public static string GetImageSaveLocation(string filter) {
            string filename = FileDialogHelper.GetSaveLocation(filter, null, lastExportImageLocation);
            // IsValidPath requires the file to exist, so this folder is remembered only when an
            // existing file was chosen to be overwritten.
            if (FileDialogHelper.IsValidPath(filename)) {
                lastExportImageLocation = Path.GetDirectoryName(filename);
            }
            return filename;
        }

        public static string GetImageSaveLocation() {
            string filename = FileDialogHelper.GetSaveLocation(string.Format("{0}|{1}", FileDialogHelperResource.Images, STR_SupportedImageFiles), null, lastExportImageLocation);
            if (FileDialogHelper.IsValidPath(filename)) {
                lastExportImageLocation = Path.GetDirectoryName(filename);
            }
            return filename;
        }

        /// <summary>
        /// The two branches differ only in AddExtension and DefaultExt, which are set only when a
        /// default extension is given.
        /// </summary>
        public static string GetOpenLocation(string filter, string defaultExtention, string initialPath) {
            if (string.IsNullOrEmpty(defaultExtention)) {
                using (OpenFileDialog form = new OpenFileDialog()
                {
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Multiselect = false,
                    InitialDirectory = initialPath,
                    Filter = filter,
                }) {
                    // Any result other than OK, such as Cancel, falls through to the final null.
                    if (form.ShowDialog() == DialogResult.OK) {
                        return form.FileName;
                    }
                }
            } else {
                using (OpenFileDialog form = new OpenFileDialog() {
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Multiselect = false,
                    InitialDirectory = initialPath,
                    AddExtension = true,
                    DefaultExt = defaultExtention,
                    Filter = filter,
                }) {
                    if (form.ShowDialog() == DialogResult.OK) {
                        return form.FileName;
                    }
                }
            }
            return null;
        }

        public static string GetProjectOpenLocation() {
            // With default extension "rpf", a name typed as "plan" comes back from the dialog as
            // "plan.rpf".
            string filename = FileDialogHelper.GetOpenLocation(string.Format("{0}|*.{1}", FileDialogHelperResource.ProjectFiles, STR_ProjectExtention), STR_ProjectExtention, lastProjectLocation);
            if (FileDialogHelper.IsValidPath(filename)) {
                lastProjectLocation = Path.GetDirectoryName(filename);
            }
            return filename;
        }

        public static string GetProjectSaveLocation() {
            // A new project file that does not exist yet fails IsValidPath, so lastProjectLocation
            // stays unchanged after such a save.
            string filename = FileDialogHelper.GetSaveLocation(string.Format("{0}|*.{1}", FileDialogHelperResource.ProjectFiles, STR_ProjectExtention), STR_ProjectExtention, lastProjectLocation);
            if (FileDialogHelper.IsValidPath(filename)) {
                lastProjectLocation = Path.GetDirectoryName(filename);
            }
            return filename;
        }

        /// <summary>
        /// Both save branches set OverwritePrompt, so the user must confirm before an existing file
        /// is returned for replacement.
        /// </summary>
        public static string GetSaveLocation(string filter, string defaultExtention, string initialPath) {
            if (string.IsNullOrEmpty(defaultExtention)) {
                using (SaveFileDialog form = new SaveFileDialog() {
                    CheckPathExists = true,
                    OverwritePrompt = true,
                    ValidateNames = true,
                    InitialDirectory = initialPath,
                    Filter = filter,
                }) {
                    if (form.ShowDialog() == DialogResult.OK) {
                        return form.FileName;
                    }
                }
            } else {
                using (SaveFileDialog form = new SaveFileDialog() {
                    CheckPathExists = true,
                    AddExtension = true,
                    OverwritePrompt = true,
                    ValidateNames = true,
                    InitialDirectory = initialPath,
                    Filter = filter,
                    DefaultExt = defaultExtention,
                }) {
                    if (form.ShowDialog() == DialogResult.OK) {
                        return form.FileName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false for null, for empty strings and for any path that is not an existing file.
        /// File.Exists is also false for directories.
        /// </summary>
        public static bool IsValidPath(string filename) {
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename)) {
                return false;
            }
            return true;
        }
    }
}
