/*
 * DocumentLinks and Link implement Accept by passing themselves to visitor.Visit.
 */
namespace Valrozo.Document.Links.Model
{
    public interface ILinksVisitorVisitable
    {
        LinksVisitorAction Accept(ILinksVisitor visitor);
    }
}
