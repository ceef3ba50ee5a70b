/*
 * Abstract level beneath RequirementBase, adding nothing beyond its own protected constructor.
 */
namespace Valrozo.ReqMan.Model
{
    public abstract class RequirementChildBase : RequirementBase
    {
        protected RequirementChildBase()
        {
        }
    }
}
