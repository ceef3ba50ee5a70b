namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// The title of a section; its content or its extracts follow as children.
    /// </summary>
    public class Section : DocumentPartBase
    {
    }
}
