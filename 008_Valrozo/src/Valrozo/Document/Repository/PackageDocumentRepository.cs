/*
 * Serves document data and topics from a package file on disk, which is opened read-only for each
 * call and closed again before returning. Topics are found by their relationship target URI, and
 * XML content is parsed into SectionData and wrapped in a DocumentData. Mapping lookups rely on a
 * list of from/to pairs that is read from the package's "mapping" relationships on the first
 * GetTopicsByMapping call and then kept in the instance for all later calls. When a topic cannot
 * be found, a generated message document is returned in its place, so the topic methods shown here
 * return a document rather than null.
 */
namespace Valrozo.Document.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.Contracts;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using Valrozo.Document.Model;

    public class PackageDocumentRepository : IPackageDocumentRepository
    {
        /// <summary>
        /// Attribute on a mapping Link element that holds the source id; ToAttributeName holds the
        /// target topic id.
        /// </summary>
        private const string FromAttributeName = "end1";

        private const string LinkElementName = "Link";

        private const string MappingRelationType = "mapping";

        private const string ToAttributeName = "end2";

        private const string TopicRelationshipType = "topic";

        private readonly string packagePath;

        /// <summary>
        /// Stays null until the first GetTopicsByMapping call builds it; after that it is reused
        /// even though every call opens the package again.
        /// </summary>
        private IList<MapEntry> mapping;

        public PackageDocumentRepository(string packagePath)
        {
            Contract.Requires(packagePath.IsNotNullOrEmpty());

            this.packagePath = packagePath;
        }

        public byte[] GetDataByPath(string documentPath)
        {
            Contract.Requires(documentPath.IsNotNullOrEmpty());

            using (Unpackager package = this.OpenPackage())
            {
                // The bytes left in the memory stream once Load returns are the result, so a part
                // with no content gives an empty array.
                using (var stream = new MemoryStream())
                {
                    package.Load(stream, documentPath);
                    return stream.ToArray();
                }
            }
        }

        public DocumentData GetTopicByPath(string topicPath)
        {
            Contract.Requires(topicPath.IsNotNullOrEmpty());

            using (Unpackager package = this.OpenPackage())
            {
                using (var stream = new MemoryStream())
                {
                    package.Load(stream, topicPath);

                    var section = new SectionData();
                    // The stream has to be rewound before it is parsed; LoadDocumentFromStream
                    // does that, and the root element becomes the single section.
                    section.ReadXElement(LoadDocumentFromStream(stream).Root);
                    return new DocumentData(new[] { section });
                }
            }
        }

        /// <summary>
        /// Builds a one-paragraph document with the NoResultsFound text, whose format placeholder
        /// is filled with the reference.
        /// </summary>
        private static DocumentData CreateNoTopicsFoundMessage(string reference)
        {
            Contract.Requires(!string.IsNullOrEmpty(reference));

            return new DocumentData(
                    new[] {
                             new SectionData(
                                 new SectionContentData[] {
                                                               new ParaData(
                                                                   new InlineData[] {
                                                                                        new RunData {
                                                                                                        Text = string.Format(
                                                                                                            PackageDocumentRepositoryResource
                                                                                                                .NoResultsFound, 
                                                                                                                reference) }
                                                                                    })
                                 })
                         });
        }

        /// <summary>
        /// Builds a two-paragraph document: the NoTopicsAvailable text with the id, then a plain
        /// "Item id: ..." paragraph with the role "UnknownId".
        /// </summary>
        private static DocumentData CreateNoTopicsFoundByMappingMessage(string sectionId)
        {
            Contract.Requires(!string.IsNullOrEmpty(sectionId));

            return new DocumentData(
                    new[] {
                             new SectionData(
                                 new SectionContentData[] {
                                                               new ParaData(
                                                                   new InlineData[] {
                                                                                        new RunData {
                                                                                                        Text =
                                                                                                            string.Format(
                                                                                                                PackageDocumentRepositoryResource
                                                                                                                    .NoTopicsAvailable, 
                                                                                                                sectionId) }
                                                                                    }), 
                                                               new ParaData(
                                                                   new InlineData[] {
                                                                                        new RunData {
                                                                                                        Text =
                                                                                                            string.Format(
                                                                                                                "Item id: {0}", 
                                                                                                                sectionId) }
                                                                                    }) { Role = "UnknownId" }
                                                           })
                         });
        }

        public DocumentData GetTopicByTopicId(string topicId)
        {
            Contract.Requires(topicId.IsNotNullOrEmpty());

            using (Unpackager package = this.OpenPackage())
            {
                // A null result from the lookup is replaced with a "no results" message built from
                // the id the caller passed in, with hyphens still in it.
                return InternalLoadTopicById(package, topicId) ?? CreateNoTopicsFoundMessage(topicId);
            }
        }

        public ReadOnlyCollection<DocumentData> GetTopicsByMapping(string sourceId)
        {
            Contract.Requires(sourceId.IsNotNullOrEmpty());

            using (Unpackager unpackager = this.OpenPackage())
            {
                // The mapping is built once, with the package opened for this call, and is then
                // cached.
                if (this.mapping == null)
                {
                    this.BuildMapping(unpackager);
                }

                // Keeps the entries whose From equals sourceId, in list order, and loads each
                // target topic. For example, with entries (A to t1), (A to t2), (B to t3) and
                // sourceId A, the result holds two documents; if t2 is not found in the package,
                // the second one is the "no results" message for t2.
                DocumentData[] sections =
                    this.mapping.Where(entry => entry.From == sourceId)
                        .Select(entry => new { entry, topic = InternalLoadTopicById(unpackager, entry.To) })
                        .Select(e => e.topic ?? CreateNoTopicsFoundMessage(e.entry.To))
                        .ToArray();

                // If no entry has this source id, a single message document is returned, so the
                // collection is never empty.
                if (sections.Length == 0)
                {
                    sections = new[] { CreateNoTopicsFoundByMappingMessage(sourceId) };
                }

                return new ReadOnlyCollection<DocumentData>(sections);
            }
        }

        private static DocumentData InternalLoadTopicById(Unpackager unpackager, string topicId)
        {
            Contract.Requires(unpackager != null, "unpackager is null.");
            Contract.Requires(topicId.IsNotNullOrEmpty(), "topicId is null or empty.");

            XDocument document = null;

            // Hyphens are removed before matching; for example, an id "ab-12" looks for a target
            // URI ending in "ab12.topic".
            topicId = topicId.Replace("-", string.Empty);

            // The callback stores the parsed document of each matching "topic" relationship. If it
            // runs more than once, the last document loaded is the one used.
            unpackager.Load(
                TopicRelationshipType, 
                s => { document = LoadDocumentFromStream(s); }, 
                r => r.TargetUri.OriginalString.EndsWith(string.Format("{0}.topic", topicId)));

            // Null tells callers that no topic matched, and they substitute a message document.
            if (document == null)
            {
                return null;
            }

            var section = new SectionData();
            section.ReadXElement(document.Root);
            return new DocumentData(new[] { section });
        }

        private static XDocument LoadDocumentFromStream(Stream stream)
        {
            Contract.Requires(stream != null);

            // The stream is rewound because it has just been written to, so its position is at the
            // end of the data.
            stream.Position = 0;
            using (XmlReader xmlReader = XmlReader.Create(stream))
            {
                return XDocument.Load(xmlReader);
            }
        }

        private void BuildMapping(Unpackager unpackager)
        {
            Contract.Requires(unpackager != null);

            // A new list is assigned before loading, so any entries from earlier are replaced.
            this.mapping = new List<MapEntry>();

            Action<Stream> loadMappingEntriesFromSteam =
                stream =>
                    {
                        XDocument xmlDocument = LoadDocumentFromStream(stream);
                        // Descendants finds Link elements at any depth. An element without end1 or
                        // end2 gets null from Attribute, and reading Value on it throws.
                        foreach (XElement element in xmlDocument.Descendants(LinkElementName))
                        {
                            string from = element.Attribute(FromAttributeName).Value;
                            string to = element.Attribute(ToAttributeName).Value;
                            this.mapping.Add(new MapEntry(from, to));
                        }
                    };

            // A null filter is passed here, so the callback gets whichever streams the Unpackager
            // supplies for the "mapping" relationship type, and every Link element in them adds an
            // entry.
            unpackager.Load(MappingRelationType, s => loadMappingEntriesFromSteam(s), null);
        }

        private Unpackager OpenPackage()
        {
            Contract.Requires(this.packagePath.IsNotNullOrEmpty());

            // The file is opened read-only and shared for reading, so other readers can have it
            // open at the same time; each caller disposes the package.
            return Unpackager.Open(this.packagePath, "?A?wjU-?", FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// An immutable pair linking a source id (From) to a target topic id (To); both are
        /// required to be non-empty.
        /// </summary>
        private class MapEntry
        {
            private readonly string from;

            private readonly string to;

            public MapEntry(string from, string to)
            {
                Contract.Requires(from.IsNotNullOrEmpty());
                Contract.Requires(to.IsNotNullOrEmpty());

                this.from = from;
                this.to = to;
            }

            public string From
            {
                get
                {
                    return this.from;
                }
            }

            public string To
            {
                get
                {
                    return this.to;
                }
            }
        }
    }
}
