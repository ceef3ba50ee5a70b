/*
 * Builds, on first use, a catalog of checklist libraries found as "*.checklistdata" files in the
 * data folder inside the application folder. Each file is opened through one shared data store,
 * and its optional icon and "Manifest" XML are read into a catalog entry. The entry also records a
 * path to a help guide beside the library. The scan runs once; later reads of `Catalogus` return
 * the same object.
 */
namespace Valrozo.ReqMan.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Unity;
    using Valrozo.ReqMan.Model;
    using Valrozo.Serialization.Xml;

    /// <summary>
    /// Provides access to the library catalog
    /// </summary>
    public class LibraryCatalogProvider : ILibraryCatalogProvider
    {
        /// <summary>
        /// `Lazy` defers the file scan until `Catalogus` is first read. With its default mode, an
        /// exception thrown by `CreateCatalogus` is cached and rethrown on every later access.
        /// </summary>
        private readonly Lazy<LibraryCatalogus> catalogus;
        private readonly IFileSystemProxy fileSystemProxy;
        private readonly IDataStore libraryDataStore;

        /// <summary>
        /// Unity resolves the data store from its registration named "LibraryContext".
        /// </summary>
        public LibraryCatalogProvider(
            [Dependency("LibraryContext")]IDataStore libraryDataStore, IFileSystemProxy fileSystemProxy)
        {
            Contract.Requires<ArgumentNullException>(
                libraryDataStore != null, "libraryContext is null.");
            Contract.Requires<ArgumentNullException>(fileSystemProxy != null, "proxy is null.");

            this.libraryDataStore = libraryDataStore;
            this.fileSystemProxy = fileSystemProxy;
            this.catalogus = new Lazy<LibraryCatalogus>(this.CreateCatalogus);
        }

        public LibraryCatalogus Catalogus
        {
            get { return this.catalogus.Value; }
        }

        /// <summary>
        /// With no guide name, the library's name with its extension replaced is used:
        /// "D:\data\Safety.checklistdata" gives "D:\data\Safety.checklisthelp". A given name is
        /// combined with the library's folder; a rooted name is returned by `Path.Combine` as it
        /// stands.
        /// </summary>
        private static string GetGuidePath(string libraryPath, string guideFileName)
        {
            Contract.Requires(!String.IsNullOrEmpty(libraryPath), "libraryPath is null or empty.");

            var libraryFile = new FileInfo(libraryPath);

            string folder = libraryFile.DirectoryName;

            if (String.IsNullOrEmpty(guideFileName))
            {
                string filenameWithoutexctension = libraryFile.Name.Substring(
                    0, libraryFile.Name.Length - libraryFile.Extension.Length);
                guideFileName = String.Format("{0}.checklisthelp", filenameWithoutexctension);
            }

            return Path.Combine(folder, guideFileName);
        }

        private static IEnumerable<string> GetSearchFolders()
        {
            return new[] { PathHelper.DataFolderInApplicationFolder, };
        }

        /// <summary>
        /// `ToList` forces the query to run here, so every file is opened, read and closed before
        /// the catalog exists. An exception from any one file aborts the whole catalog.
        /// </summary>
        private LibraryCatalogus CreateCatalogus()
        {
            // ReSharper disable PossibleNullReferenceException
            IEnumerable<LibraryCatalogEntry> catalogEntries = from folder in GetSearchFolders()
                                                              from filePath in this.GetChecklistFilesInFolder(folder)
                                                              select this.GetChecklistInfoFromFile(filePath);

            // ReSharper restore PossibleNullReferenceException
            return new LibraryCatalogus(catalogEntries.ToList());
        }

        private IEnumerable<string> GetChecklistFilesInFolder(string folderPath)
        {
            Contract.Requires(
                !String.IsNullOrWhiteSpace(folderPath), "folderPath is null or empty.");

            // Subfolders are not searched.
            return this.fileSystemProxy.DirectoryEnumerateFiles(
                folderPath, "*.checklistdata", SearchOption.TopDirectoryOnly);
        }

        private LibraryCatalogEntry GetChecklistInfoFromFile(string path)
        {
            Contract.Requires(!String.IsNullOrWhiteSpace(path), "path is null or empty.");

            // The store is shared state: its `FileName` must be set before opening, and files are
            // read one at a time, each closed before the next is opened.
            this.libraryDataStore.FileName = path;
            this.libraryDataStore.OpenForReading();

            try
            {
                byte[] image = null;
                // The icon is optional, so `Image` stays null when the entry is absent.
                if (this.libraryDataStore.Exists("ChecklistIcon"))
                {
                    image = this.libraryDataStore.LoadBytes("ChecklistIcon");
                }

                XDocument xdoc = this.libraryDataStore.LoadDocument("Manifest");
                // The string casts yield null for a missing attribute or element. The `int` and
                // `DateTime` casts throw instead, so "version" and "creationDate" must be present.
                string id = (string)xdoc.Root.Attribute("id");
                int version = (int)xdoc.Root.Attribute("version");
                string language = (string)xdoc.Root.Attribute("language");
                string displayName = (string)xdoc.Root.Element("DisplayName");
                string scope = (string)xdoc.Root.Element("Scope");
                string sourceDescription = (string)xdoc.Root.Element("SourceDescription");
                DateTime creationDate = (DateTime)xdoc.Root.Attribute("creationDate");
                string sourceLink = (string)xdoc.Root.Element("SourceLink");
                // Holds the "GuideFileName" element, null when absent, which makes `GetGuidePath`
                // fall back to the default guide name.
                string guideFilePath = (string)xdoc.Root.Element("GuideFileName");
                var catalogEntry = new LibraryCatalogEntry(id, version, displayName, path, language)
                            {
                                Scope = scope,
                                SourceDescription = sourceDescription,
                                CreationDate = creationDate,
                                SourceLink = sourceLink,
                                Image = image,
                                GuidePath = GetGuidePath(path, guideFilePath),
                            };

                return catalogEntry;
            }
            finally
            {
                // Runs even when reading the manifest throws, so the store is closed before the
                // exception leaves this method.
                this.libraryDataStore.Close();
            }
        }
    }
}
