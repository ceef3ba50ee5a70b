/*
 * Accept hands an IDocumentVisitor to a node and returns its action.
 */
namespace Valrozo.Document.Model
{
    public interface IDocumentVisitorVisitable
    {
        DocumentVisitorAction Accept(IDocumentVisitor visitor);
    }
}
