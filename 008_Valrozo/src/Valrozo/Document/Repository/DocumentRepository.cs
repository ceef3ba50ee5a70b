namespace Valrozo.Document.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Valrozo.Document.Model;
    using Valrozo.Infrastructure;

    /// <summary>
    /// The document repository.
    /// </summary>
    public class DocumentRepository : IDocumentRepository
    {
        private XDocument xmlDocument;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentRepository" /> class.
        /// </summary>
        /// <param name="sourcePath">
        /// The source path.
        /// </param>
        /// <exception cref="ArgumentException">
        /// SourcePath is null or empty
        /// </exception>
        public DocumentRepository(string sourcePath)
        {
            if (string.IsNullOrEmpty(sourcePath))
            {
                throw new ArgumentException("sourcePath is null or empty.", "sourcePath");
            }

            // Only null or empty is rejected. Whether the path exists is checked when the first
            // query runs.
            this.SourcePath = sourcePath;
        }

        /// <summary>
        /// Gets the source path.
        /// </summary>
        public string SourcePath { get; private set; }

        /// <summary>
        /// Gets the DocumentData.
        /// </summary>
        /// <returns>
        /// The <see cref="DocumentData"/> that is read from xml file.
        /// </returns>
        public DocumentData GetDocument()
        {
            // An empty DocumentData is returned, never null, when the file has no root element.
            var document = new DocumentData();
            this.LoadXmlDocument();

            if (this.xmlDocument != null && this.xmlDocument.Root != null)
            {
                document.ReadXElement(this.xmlDocument.Root);
            }

            return document;
        }

        /// <summary>
        /// The get section by identifier.
        /// </summary>
        /// <param name="id">
        /// The identifier.
        /// </param>
        /// <returns>
        /// The <see cref="SectionData"/> object.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Id is null or empty.
        /// </exception>
        public SectionData GetSectionById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("id is null or empty.", "id");
            }

            // When no section has this id, an empty SectionData is returned rather than null.
            // Callers cannot tell a missing section from a blank one by null checks.
            var section = new SectionData();
            this.LoadXmlDocument();

            if (this.xmlDocument != null)
            {
                // Only the first SectionData in document order with this exact, case-sensitive id
                // is used. Later duplicates are ignored.
                var sectionElement = this.xmlDocument.Descendants("SectionData")
                    .FirstOrDefault(element => (string)element.Attribute("id") == id);

                if (sectionElement != null)
                {
                    section.ReadXElement(sectionElement);
                }
            }

            return section;
        }

        /// <summary>
        /// The get sections by number.
        /// </summary>
        /// <param name="number">
        /// The number.
        /// </param>
        /// <param name="role">
        /// The role.
        /// </param>
        /// <returns>
        /// IEnumerable of SectionData objects.
        /// </returns>
        public IEnumerable<SectionData> GetSectionByNumber(string number, string role = null)
        {
            // In an iterator, this check and the file load run only when the caller starts
            // enumerating, not when the method is called. A missing file surfaces as
            // InvalidOperationException at that point.
            if (string.IsNullOrEmpty(number))
            {
                yield break;
            }

            // Numbers match case-insensitively, so "IV" finds "iv". Role is compared exactly,
            // including case.
            number = number.ToLower();
            this.LoadXmlDocument();
            if (this.xmlDocument != null)
            {
                var infoElements = this.xmlDocument.Descendants("InfoData")
                    .Where(i =>
                        {
                            // The role is read from the element that holds InfoData, and that same
                            // parent is the section returned.
                            var infoRole = i.Parent.Attribute("role");
                            var infoNumber = i.Element("Number");

                            // A null or empty role means the role is not filtered at all.
                            var isTrueRole = string.IsNullOrEmpty(role) || (infoRole != null && infoRole.Value == role);
                            var isTrueNumber = infoNumber != null && infoNumber.Value.ToLower() == number;

                            return isTrueRole && isTrueNumber;
                        })
                    .Select(i =>
                        {
                            var section = new SectionData();
                            section.ReadXElement(i.Parent);
                            return section;
                        });

                foreach (var sectionData in infoElements)
                {
                    yield return sectionData;
                }
            }
        }

        /// <summary>
        /// The get sections by role.
        /// </summary>
        /// <param name="role">
        /// The role.
        /// </param>
        /// <returns>
        /// IEnumerable of SectionData objects.
        /// </returns>
        public IEnumerable<SectionData> GetSectionByRole(string role)
        {
            if (string.IsNullOrEmpty(role))
            {
                yield break;
            }

            this.LoadXmlDocument();
            if (this.xmlDocument != null)
            {
                // The role must match exactly and case-sensitively. Sections with no role
                // attribute never match.
                var sectionsWithRole = this.xmlDocument.Descendants("SectionData")
                    .Where(i =>
                        {
                            var roleAttribute = i.Attribute("role");
                            return roleAttribute != null && roleAttribute.Value == role;
                        })
                    .Select(e =>
                        {
                            var section = new SectionData();
                            section.ReadXElement(e);
                            return section;
                        });

                foreach (var sectionData in sectionsWithRole)
                {
                    yield return sectionData;
                }
            }
        }

        /// <summary>
        /// The get sections by text.
        /// </summary>
        /// <param name="text">
        /// The text.
        /// </param>
        /// <returns>
        /// IEnumerable of SectionData objects.
        /// </returns>
        public IEnumerable<SectionData> GetSectionByText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                yield break;
            }

            // The search is case-insensitive because both the query and every text node are
            // lowered before the substring test.
            text = text.ToLower();
            this.LoadXmlDocument();
            if (this.xmlDocument != null)
            {
                // Every XText node inside a SectionData is tested, titles and numbers included. The
                // result has one entry per matching node, so a section with three matching text
                // nodes is returned three times.
                var sectionsWithText = this.xmlDocument.DescendantNodes()
                    .OfType<XText>()
                    .Where(x => x.Value.ToLower().Contains(text) && x.Ancestors("SectionData").Any())
                    .Select(e =>
                        {
                            var section = new SectionData();
                            // Ancestors lists the nearest enclosing element first, so a match
                            // inside a nested section returns the innermost SectionData.
                            section.ReadXElement(e.Ancestors("SectionData").First());
                            return section;
                        });

                foreach (var sectionData in sectionsWithText)
                {
                    yield return sectionData;
                }
            }
        }

        /// <summary>
        /// The get section by title.
        /// </summary>
        /// <param name="text">
        /// The text.
        /// </param>
        /// <returns>
        /// IEnumerable of SectionData object.
        /// </returns>
        public IEnumerable<SectionData> GetSectionByTitle(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                yield break;
            }

            // Titles match case-insensitively by substring, so "intro" finds "Introduction".
            text = text.ToLower();
            this.LoadXmlDocument();
            if (this.xmlDocument != null)
            {
                var sectionsWithText = this.xmlDocument.Descendants("InfoData")
                    .Where(i =>
                        {
                            var title = i.Element("Title");
                            return title != null && title.Value.ToLower().Contains(text);
                        })
                    .Select(e =>
                        {
                            // Every InfoData with a matching Title yields its parent as a separate
                            // section.
                            var section = new SectionData();
                            section.ReadXElement(e.Parent);
                            return section;
                        });

                foreach (var sectionData in sectionsWithText)
                {
                    yield return sectionData;
                }
            }
        }

        /// <summary>
        /// The get sections by link.
        /// </summary>
        /// <param name="linkEnd">
        /// The link end.
        /// </param>
        /// <returns>
        /// IEnumerable of SectionData.
        /// </returns>
        public IEnumerable<SectionData> GetSectionsByLink(string linkEnd)
        {
            // A null linkEnd becomes a one-element array, not a null sequence, so the call returns
            // nothing instead of stopping at the null check.
            return this.GetSectionsByLink(new[] { linkEnd });
        }

        /// <summary>
        /// The get sections by link.
        /// </summary>
        /// <param name="linkEnds">
        /// The link end.
        /// </param>
        /// <returns>
        /// IEnumerable of SectionData.
        /// </returns>
        public IEnumerable<SectionData> GetSectionsByLink(IEnumerable<string> linkEnds)
        {
            if (linkEnds == null)
            {
                yield break;
            }

            this.LoadXmlDocument();

            if (this.xmlDocument == null || this.xmlDocument.Root == null)
            {
                yield break;
            }

            // Only Link elements directly under the root are considered. Links nested deeper are
            // ignored.
            var linksTitles = this.xmlDocument.Root.Elements("Link")
                .Where(element =>
                    {
                        // Links without end1 never match, so a null entry in linkEnds matches
                        // nothing.
                        var end1 = element.ReadAttributeAsString("end1");

                        if (end1 == null)
                        {
                            return false;
                        }

                        // linkEnds is enumerated once per Link element, so a lazy sequence passed
                        // in is re-run for each link.
                        return linkEnds.Contains(end1);
                    })
                .Select(element => element.ReadAttributeAsString("end2"));


            // Each end2 value is used as a title substring, not an exact key. For example, end2
            // "Scope" also returns sections titled "Scope of work", and one link can yield several
            // sections.
            foreach (var linksTitle in linksTitles)
            {
                foreach (var sectionData in this.GetSectionByTitle(linksTitle))
                {
                    yield return sectionData;
                }
            }
        }

        /// <summary>
        /// The load xml document.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// File not exists.
        /// </exception>
        private void LoadXmlDocument()
        {
            // The file is parsed once per repository instance and then cached. Edits to the file
            // after the first query are not seen.
            if (this.xmlDocument == null)
            {
                // The path is checked here on first use rather than in the constructor, so a
                // repository can be built for a file that does not exist yet.
                if (System.IO.File.Exists(this.SourcePath))
                {
                    this.xmlDocument = XDocument.Load(this.SourcePath);
                }
                else
                {
                    throw new InvalidOperationException("Can not load source file. File does not exist.");
                }
            }
        }
    }
}
