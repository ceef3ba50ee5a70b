/*
 * Declares read access to one document and its sections. Sections can be found by id, text, title,
 * or by one or more link ends.
 */
namespace Valrozo.Document.Repository
{
    using Valrozo.Document.Model;
    using System.Collections.Generic;
    
    public interface IDocumentRepository
    {
        string SourcePath { get; }
        DocumentData GetDocument();
        /// <summary>
        /// Only the id lookup returns a single section; the text, title and link queries return
        /// sequences, so several sections may match.
        /// </summary>
        SectionData GetSectionById(string id);
        IEnumerable<SectionData> GetSectionByText(string text);
        IEnumerable<SectionData> GetSectionByTitle(string text);
        IEnumerable<SectionData> GetSectionsByLink(string linkEnd);
        IEnumerable<SectionData> GetSectionsByLink(IEnumerable<string> linkEnds);
    }
}
