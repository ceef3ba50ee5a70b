/*
 * Empty abstract class with no members; it adds no behaviour.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    public abstract class ExtractContentData 
    {
    }
}
