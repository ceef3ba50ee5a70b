/*
 * Keeps a library's identity fixed once it is built, while the remaining details and the settings
 * for a new project are filled in later through public setters.
 */
using System;

namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// A checklist library found on disk, and where a new project on it is to be made.
    /// </summary>
    public class LibraryCatalogEntry
    {
        /// <summary>
        /// Id, Version, DisplayName, Path and Language are set only here, since their setters are
        /// private. Arguments are stored as given, null included.
        /// </summary>
        public LibraryCatalogEntry(string id, int version, string displayName, string path, string language)
        {
            Id = id;
            Version = version;
            DisplayName = displayName;
            Path = path;
            Language = language;
        }

        public DateTime CreationDate { get; set; }
        public string DisplayName { get; private set; }
        public string GuidePath { get; set; }
        public string Id { get; private set; }
        public byte[] Image { get; set; }
        public string Language { get; private set; }
        public string Path { get; private set; }
        /// <summary>
        /// Stays null until a caller sets it.
        /// </summary>
        public string ProjectLocation { get; set; }
        public string Projectname { get; set; }
        public string Scope { get; set; }
        public string SourceDescription { get; set; }
        public string SourceLink { get; set; }
        public int Version { get; private set; }
    }
}
