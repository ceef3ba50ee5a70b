using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Valrozo.ReqMan.References
{
    public class ReferenceReportItem
    {
        public ReferenceReportItem(string id, string filePath, string fileName, string name, string description, string referenceType, string requirement, string author, string publicationNumber, string year, string publisher, string documentSection, string url, bool isImage, string[] requirementRefs)
        {
            this.Id = id;
            this.FilePath = filePath;
            this.FileName = fileName;
            this.Name = name;
            this.Description = description;
            this.ReferenceType = referenceType;
            this.Requirement = requirement;
            this.Author = author;
            this.PublicationNumber = publicationNumber;
            this.Year = year;
            this.Publisher = publisher;
            this.DocumentSection = documentSection;
            this.URL = url;
            this.IsImage = isImage;
            this.RequirementRefs = requirementRefs;
        }

        public string Author { get; private set; }
        public string Description { get; private set; }
        public string DocumentSection { get; private set; }
        public string FileName { get; private set; }
        public string FilePath { get; private set; }
        public string Id { get; private set; }
        public bool IsImage { get; private set; }
        public string Name { get; private set; }
        public string PublicationNumber { get; private set; }
        public string Publisher { get; private set; }
        public string ReferenceType { get; private set; }
        public string Requirement { get; private set; }
        public string[] RequirementRefs { get; private set; }
        public string URL { get; private set; }
        public string Year { get; private set; }

        /// <summary>
        /// Joins the non-empty parts with ", " in a fixed order. For example, Name "Spec" and
        /// Publisher "Agency" with the other parts empty give "Spec, Agency". All parts empty give
        /// an empty string.
        /// </summary>
        public string GetBibliography()
        {
            var parts = new[] { Name, DocumentSection, Author, Publisher, Year };
            var nonEmptyParts = parts.Where(part => !string.IsNullOrEmpty(part));
            return string.Join(", ", nonEmptyParts) ?? string.Empty;
        }

        /// <summary>
        /// Display text prefers FileName. The link target prefers FilePath, so the two can come
        /// from different fields.
        /// </summary>
        public string GetFileNameOrUrl()
        {
            if (!string.IsNullOrEmpty(FileName)) return FileName;
            if (!string.IsNullOrEmpty(URL)) return URL;
            return string.Empty;
        }

        public string GetHtmlUri()
        {
            return GetUri(true);
        }
        /// <summary>
        /// The doubled braces are literal braces, so Id "7" gives "{MergeField
        /// ReferenceReportItem7}".
        /// </summary>
        public string GetMergefield()
        {
            return string.Format("{{MergeField {0}}}", GetMergefieldName());
        }
        public string GetMergefieldName()
        {
            return string.Format("ReferenceReportItem{0}", Id);
        }

        public string GetPrintUri()
        {
            return GetUri(false);
        }

        private static string EnsureUriHasProtocol(string filepath, bool targetIsHtml)
        {
            //Ensure that regular url's are kept the same.
            if (string.IsNullOrEmpty(filepath)) return string.Empty;

            // The prefix check ignores case, so "HTTPS" and "Ftp" values are returned unchanged.
            if (filepath.ToLower().StartsWith("http") | filepath.ToLower().StartsWith("ftp")) { return filepath; }
            if (filepath.ToLower().StartsWith("www") || Regex.IsMatch(filepath, @"^((?=[a-z0-9-]{1,63}\.)[a-z0-9]+(-[a-z0-9]+)*\.)+[a-z]{2,63}$")) { return string.Format("http://{0}", filepath); }
            if (!targetIsHtml) return filepath;
            return string.Format("file:///{0}", filepath);
        }

        /// <summary>
        /// FilePath takes priority over URL. If both are empty the result is empty, and
        /// EnsureUriHasProtocol passes that through.
        /// </summary>
        private string DetermineUri()
        {
            if (!string.IsNullOrEmpty(FilePath)) return FilePath;
            if (!string.IsNullOrEmpty(URL)) return URL;
            return string.Empty;
        }

        private string GetUri(bool targetIsHtml)
        {
            return EnsureUriHasProtocol(DetermineUri(), targetIsHtml);
        }
    }
}
