/*
 * Contract for loading, querying and saving requirements, and for reporting the supported check
 * levels; GetRequirements returns a single Requirement rather than a collection.
 */
namespace Valrozo.ReqMan.Model
{
    public interface IRequirementRepository
    {
        SectionCheckLevel SupportedCheckLevels { get; }

        Requirement GetFirstEditableRequirement();
        Requirement GetRequirement(string id);
        Requirement GetRequirements();
        VerdictViewPort GetVerdictViewPort(string id);
        void Save();
    }
}
