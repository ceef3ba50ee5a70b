/*
 * Empty abstract class with no members; ExtractData derives from it.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    public abstract class SectionContentData 
    {
    }
}
