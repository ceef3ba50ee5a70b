namespace Valrozo.Document.Model
{
    /// <summary>
    /// Its values match LinksVisitorAction one for one.
    /// </summary>
    public enum DocumentVisitorAction
    {
        /// <summary>
        /// Continue visiting the current node and all children.
        /// </summary>
        Continue = 0,

        /// <summary>
        /// Skip visiting the current node.
        /// </summary>
        SkipThisNode = 1,

        /// <summary>
        /// Finish the whole iteration.
        /// </summary>
        Stop = 2
    }
}
