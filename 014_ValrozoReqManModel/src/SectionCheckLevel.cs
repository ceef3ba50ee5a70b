/*
 * Check levels one to three, with None explicitly zero as the default.
 */
namespace Valrozo.ReqMan.Model
{
    public enum SectionCheckLevel
    {
        None = 0,
        Level1,
        Level2,
        Level3
    }
}
