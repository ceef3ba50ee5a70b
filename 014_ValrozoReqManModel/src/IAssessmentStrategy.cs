/*
 * Strategy contract that says whether a requirement can be assessed or given a verdict, and
 * supplies that verdict's value and description.
 */
namespace Valrozo.ReqMan.Model
{
    public interface IAssessmentStrategy
    {
        bool CanAssessSection(Requirement requirement);
        bool CanSetVerdict(Requirement requirement);
        string GetVerdictDescription(Requirement requirement);
        VerdictValue GetVerdictValue(Requirement requirement);
    }
}
