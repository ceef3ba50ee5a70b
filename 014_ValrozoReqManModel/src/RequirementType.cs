/*
 * Kinds of requirement; None comes first, so it is the default.
 */
namespace Valrozo.ReqMan.Model
{
    public enum RequirementType
    {
        None,
        Section,
        Extract,
        Question
    }
}
