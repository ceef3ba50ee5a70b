/*
 * Read-only contract for document data: sections keyed by id or fetched for a check level, single
 * requirements, verdict views and displayable verdict values.
 */
using System.Collections.Generic;

namespace Valrozo.ReqMan.Model
{
    public interface IDocumentRepository
    {
        IList<VerdictValue> GetDisplayableVerdictValues();
        Requirement GetRequirement(string id);
        Document GetSection(string sectionId, SectionCheckLevel level);
        Dictionary<string, Document> GetSections();
        VerdictViewPort GetVerdictView(string id);
    }
}
