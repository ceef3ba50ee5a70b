namespace Valrozo.Document.Repository
{
    using System.Collections.ObjectModel;

    using Valrozo.Document.Model;

    public class DummyPackageDocumentRepository : IPackageDocumentRepository
    {
        public byte[] GetDataByPath(string documentPath)
        {
            // Returns null rather than an empty array, so callers that read the bytes must check
            // for null.
            return null;
        }

        public DocumentData GetTopicByPath(string topicPath)
        {
            return CreateDocumentData();
        }

        public DocumentData GetTopicByTopicId(string topicId)
        {
            return CreateDocumentData();
        }

        public ReadOnlyCollection<DocumentData> GetTopicsByMapping(string sourceId)
        {
            return new ReadOnlyCollection<DocumentData>(new[] { CreateDocumentData() });
        }

        /// <summary>
        /// Builds a new object tree on each call, so callers never share or change one common
        /// instance.
        /// </summary>
        private static DocumentData CreateDocumentData()
        {
            return new DocumentData(
                new[] {
                         new SectionData(
                             new SectionContentData[] {
                                                          new ParaData(
                                                              new InlineData[] {
                                                                                   new RunData {
                                                                                                   Text = PackageDocumentRepositoryResource.NoGuideAvailable 
                                                                                               }
                                                        })
                             })
                     });
        }
    }
}
