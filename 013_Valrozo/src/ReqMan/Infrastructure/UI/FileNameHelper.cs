/*
 * Helpers for choosing file names: one finds the first unused numbered name in a folder, and the
 * others strip the extension from a file name.
 */
namespace Valrozo.ReqMan.Infrastructure.UI
{
    using System;
    using System.Diagnostics.Contracts;
    using System.IO;

    public class FileNameHelper
    {
        /// <summary>
        /// Tries numbers from start up to range inclusive and returns the first path with no
        /// existing file; range is the last number, not a count. Example: with baseName null, i = 7
        /// and extension "png", the result is folder\Image0007.png; numbers above 9999 just get
        /// more digits.
        /// </summary>
        public static string GetAnonymousPath(string folder, string extension, string baseName = null, int start = 1, int range = 9999)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(folder), "folder is null or empty.");
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(extension), "extension is null or empty.");
            Contract.Requires<ArgumentOutOfRangeException>(start >= 0, "start is not 0 or a positive value");
            Contract.Requires<ArgumentOutOfRangeException>(range > 0, "range is not a positive value");
            Contract.Requires<ArgumentOutOfRangeException>(range >= start, "range is not larger or equal to start");
            
            // A missing folder is rejected up front, before any candidate is checked.
            if (!Directory.Exists(folder))
            {
                throw new InvalidOperationException(string.Format("Folder does not exist: '{0}'", folder));
            }

            if (baseName == null)
            {
                baseName = "Image";
            }

            for (int i = start; i <= range; i++)
            {
                var fileName = Path.Combine(folder, string.Format("{0}{1:0000.}.{2}", baseName, i, extension));
                if (!File.Exists(fileName))
                {
                    return fileName;
                }
            }

            // Reached only when every number in the range is taken.
            throw new InvalidOperationException("Cannot create filename within given range. Try to increase maxNumber.");
        }

        public static string GetFileNameWithoutExtension(FileInfo path)
        {
            Contract.Requires<ArgumentNullException>(path != null, "fileInfo is null.");

            string fileName = path.Name;
            string extension = path.Extension;

            // Only the last extension is removed: "report.v2.txt" gives "report.v2", and a name
            // without an extension comes back whole.
            return fileName.Remove(fileName.Length - extension.Length);
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(path), "path is null or empty.");

            return GetFileNameWithoutExtension(new FileInfo(path));
        }
    }
}
