namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// The root entry of the table of contents: the checklist's root section.
    /// </summary>
    public class TableOfContent : TableOfContentEntry
    {
    }
}
