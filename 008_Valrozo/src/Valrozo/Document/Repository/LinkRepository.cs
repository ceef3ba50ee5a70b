/*
 * Reads Link elements from an XML file named by SourcePath. It loads the file again on every
 * query, so changes on disk show up at once. GetAllLinks hands the whole root to DocumentLinks,
 * while the end-point queries keep only the child Link elements whose "end1" or "end2" attribute
 * matches one of the given ids. An empty path or a missing file gives an empty result rather than
 * an error.
 */
namespace Valrozo.Document.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Valrozo.Document.Links.Model;
    using Valrozo.Infrastructure;

    public class LinkRepository : ILinkRepository
    {
        /// <summary>
        /// Must be set before querying; while it is null or empty, every query yields nothing.
        /// </summary>
        public string SourcePath { get; set; }

        public IEnumerable<Link> GetAllLinks()
        {
            var documentLinks = new DocumentLinks();
            // The root is passed to DocumentLinks only if a document was loaded, so without a file
            // this returns an empty DocumentLinks.
            XDocument xDocument = LoadDocument(this.SourcePath);
            if (xDocument != null && xDocument.Root != null)
            {
                documentLinks.ReadXElement(xDocument.Root);
            }

            return documentLinks;
        }

        public IEnumerable<Link> GetLinksFromEndPoint1(string id)
        {
            // Wraps the single id in an array so that both overloads share one filtering path.
            return this.GetLinksFromEndPoint1(new[] { id });
        }

        public IEnumerable<Link> GetLinksFromEndPoint1(IEnumerable<string> ids)
        {
            return this.GetLinksFromEndPoint(ids, "end1");
        }

        public IEnumerable<Link> GetLinksFromEndPoint2(string id)
        {
            return this.GetLinksFromEndPoint2(new[] { id });
        }

        public IEnumerable<Link> GetLinksFromEndPoint2(IEnumerable<string> ids)
        {
            return this.GetLinksFromEndPoint(ids, "end2");
        }

        private static XDocument LoadDocument(string sourcePath)
        {
            // File.Exists is checked first so that a missing file gives null instead of an
            // exception from XDocument.Load.
            if (!string.IsNullOrEmpty(sourcePath) && System.IO.File.Exists(sourcePath))
            {
                return XDocument.Load(sourcePath);
            }

            return null;
        }

        /// <summary>
        /// This is an iterator, so nothing runs, not even the file load, until the result is
        /// enumerated, and each new enumeration reads the file again. Null ids give an empty
        /// sequence.
        /// </summary>
        private IEnumerable<Link> GetLinksFromEndPoint(IEnumerable<string> ids, string endPointName)
        {
            if (ids != null)
            {
                XDocument document = LoadDocument(this.SourcePath);
                if (document != null && document.Root != null)
                {
                    // Only direct children of the root named "Link" are checked, not deeper
                    // descendants.
                    IEnumerable<XElement> linkElements =
                        document.Root.Elements("Link").Where(
                            element =>
                                {
                                    string readAttributeAsString = RepositoryHelpers.ReadAttributeAsString(element, endPointName);
                                    // Elements without the end-point attribute are skipped.
                                    if (readAttributeAsString == null)
                                    {
                                        return false;
                                    }

                                    // Matching is an exact, case-sensitive comparison against each
                                    // id; for example, with ids {"a","b"} an element with end1="b"
                                    // matches, but one with end1="B" does not.
                                    return ids.Contains(readAttributeAsString);
                                });

                    foreach (XElement linkElement in linkElements)
                    {
                        var link = new Link();
                        // Each matching element becomes a new Link built from that element.
                        link.ReadXElement(linkElement);
                        yield return link;
                    }
                }
            }
        }
    }
}
