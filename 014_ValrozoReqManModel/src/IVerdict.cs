/*
 * Read-only verdict made of a value and its description.
 */
namespace Valrozo.ReqMan.Model
{
    public interface IVerdict
    {
        string Description { get; }
        VerdictValue Value { get; }
    }
}
