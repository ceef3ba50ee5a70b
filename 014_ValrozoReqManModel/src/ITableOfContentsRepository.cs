/*
 * Contract that returns the whole table of contents.
 */
namespace Valrozo.ReqMan.Model
{
    public interface ITableOfContentsRepository
    {
        TableOfContent GetTableOfContents();
    }
}
