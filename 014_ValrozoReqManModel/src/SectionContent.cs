namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// All extracts of a section shown as one block, when the section is assessed as a whole.
    /// </summary>
    public class SectionContent : DocumentPartBase
    {
    }
}
