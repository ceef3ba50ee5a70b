namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// One extract of a section; its questions follow as children.
    /// </summary>
    public class TextExtract : DocumentPartBase
    {
        /// <summary>
        /// True when the extract is shown with its questions.
        /// </summary>
        public bool RenderForQuestions { get; set; }
    }
}
