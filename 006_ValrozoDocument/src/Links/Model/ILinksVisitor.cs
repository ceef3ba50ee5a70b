/*
 * One Visit overload per links node type, plus the base type.
 */
namespace Valrozo.Document.Links.Model
{
    public interface ILinksVisitor
    {
        LinksVisitorAction Visit(LinksCompositeBase item);
        LinksVisitorAction Visit(DocumentLinks item);
        LinksVisitorAction Visit(Link item);
    }
}
