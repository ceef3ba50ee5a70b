/*
 * Abstract requirement base deriving from CompositeBase; it declares no members beyond a protected
 * constructor.
 */
namespace Valrozo.ReqMan.Model
{
    public abstract class RequirementBase : CompositeBase
    {
        protected RequirementBase()
        {
        }
    }
}
