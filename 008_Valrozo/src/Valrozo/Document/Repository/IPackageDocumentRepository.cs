/*
 * Declares package lookups: topics by path or topic id, raw bytes by document path, and a
 * read-only topic list for a source id.
 */
namespace Valrozo.Document.Repository
{
    using Valrozo.Document.Model;
    using System.Collections.ObjectModel;
    
    public interface IPackageDocumentRepository
    {
        DocumentData GetTopicByPath(string topicPath);
        DocumentData GetTopicByTopicId(string topicId);
        byte[] GetDataByPath(string documentPath);
        ReadOnlyCollection<DocumentData> GetTopicsByMapping(string sourceId);
    }
}
