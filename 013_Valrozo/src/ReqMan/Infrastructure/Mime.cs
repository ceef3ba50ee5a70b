/*
 * A fixed set of image MIME types, each pairing an id, one or more file extensions and a GDI+
 * ImageFormat, with lookups by extension, file name and id. The public static fields are the table
 * itself: GetAllValues collects them by reflection on its first call and caches the list, and
 * every lookup searches that list. Unknown covers unmatched extensions and carries no ImageFormat.
 */
namespace Valrozo.ReqMan.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.IO;
    using System.Linq;
    using System.Drawing.Imaging;
    using System.Reflection;

    public class Mime
    {
        /// <summary>
        /// Extensions are given as a semicolon-separated list, lowercase and without dots; the
        /// first entry becomes the primary extension.
        /// </summary>
        public static Mime ImageBmp = new Mime("image/bmp", "bmp", ImageFormat.Bmp);
        public static Mime ImageGif = new Mime("image/gif", "gif", ImageFormat.Gif);
        public static Mime ImageJpeg = new Mime("image/jpeg", "jpeg;jpg", ImageFormat.Jpeg);
        public static Mime ImagePng = new Mime("image/png", "png", ImageFormat.Png);
        public static Mime ImageTiff = new Mime("image/tiff", "tiff;tif", ImageFormat.Tiff);
        /// <summary>
        /// Unknown is a public static field like the others, so it appears in GetAllValues and
        /// Parse("unknown") returns it.
        /// </summary>
        public static Mime Unknown = new Mime("unknown", "unknown", null);

        protected Mime(string id, string extensions, ImageFormat imageFormat)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(id), "id is null or empty.");
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(extensions), "extensions is null or empty.");

            Id = id;
            // Empty entries from doubled or trailing semicolons are dropped, so "tiff;tif;" still
            // gives two extensions.
            FileExtensions = extensions.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            ImageFormat = imageFormat;
        }

        #region Public Properties
        public IEnumerable<string> FileExtensions { get; private set; }

        public ImageFormat ImageFormat { get; private set; }

        public string Id { get; private set; }

        public string PrimaryFileExtension
        {
            // First listed extension, e.g. "jpeg" for ImageJpeg; null if splitting left no
            // entries, as for ";".
            get { return FileExtensions.FirstOrDefault(); }
        }
        #endregion


        #region Static Methods

        /// <summary>
        /// The input is lowercased and compared exactly, so "JPG" matches ImageJpeg, but ".jpg"
        /// with its dot does not and falls back to Unknown.
        /// </summary>
        public static Mime FromFileExtension(string extension)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(extension), "extension is null or empty.");

            Mime result =
                GetAllValues().FirstOrDefault(
                    mime => mime.FileExtensions.Contains(extension.ToLower()));
            if (result == null)
            {
                result = Unknown;
            }

            return result;
        }

        public static Mime FromFileInfo(FileInfo fileInfo)
        {
            Contract.Requires<ArgumentNullException>(fileInfo != null, "fileInfo is null.");
            // Substring(1) drops the dot. A file with no extension gives Unknown.
            string extension = fileInfo.Extension;
            return extension.Length > 1 ? FromFileExtension(extension.Substring(1)) : Unknown;
        }

        public static Mime FromFileName(string fileName)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(fileName), "fileName is null or empty.");
            return FromFileInfo(new FileInfo(fileName));
        }

        public static IEnumerable<Mime> GetAllValues()
        {
            if (allMimeTypes == null)
            {

                // Only public static fields are read, so the private cache field is not picked up
                // and every value found is one of the Mime constants above.
                var fieldInfos = typeof(Mime).GetFields(BindingFlags.Static | BindingFlags.Public);
                allMimeTypes = (fieldInfos.Select(x => x.GetValue(null) as Mime)).ToList();
            }

            return allMimeTypes;
        }

        /// <summary>
        /// Exact, case-sensitive match on Id; unlike FromFileExtension, this returns null rather
        /// than Unknown when nothing matches.
        /// </summary>
        public static Mime Parse(string id)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(id), "id is null or empty.");

            return GetAllValues().FirstOrDefault(x => x.Id == id);
        }
        #endregion

        #region Overridden Methods
        public override string ToString()
        {
            return Id;
        }
        #endregion

        /// <summary>
        /// Lazy cache, null until GetAllValues first runs.
        /// </summary>
        static IList<Mime> allMimeTypes;
       
    }
}
