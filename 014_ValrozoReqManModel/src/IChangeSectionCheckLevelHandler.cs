/*
 * Handler contract for moving a requirement between section check levels, plus a query whether
 * that move requires breaking changes.
 */
namespace Valrozo.ReqMan.Model
{
    public interface IChangeSectionCheckLevelHandler
    {
        void ChangeLevel(Requirement requirement, SectionCheckLevel oldValue, SectionCheckLevel newValue);
        bool ChangingLevelRequiresBreakingChanges(Requirement requirement, SectionCheckLevel oldValue, SectionCheckLevel newValue);
    }
}
