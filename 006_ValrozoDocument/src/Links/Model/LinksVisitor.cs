/*
 * Walks a links tree through overridable hooks: a DocumentLinks gets a start hook, then each
 * child's Accept in order, then an end hook, while a Link gets one hook. The enum each hook
 * returns steers the walk: Stop ends it at once, and SkipThisNode from a start hook skips both the
 * children and the end hook.
 */
namespace Valrozo.Document.Links.Model
{
    using System;

    public enum LinksVisitorAction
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
    public abstract class LinksVisitor : ILinksVisitor
    {
        #region Public Methods

        /// <summary>
        /// Dispatches on runtime type, so a caller holding a base reference reaches the typed
        /// overload; any other subtype throws InvalidOperationException.
        /// </summary>
        public LinksVisitorAction Visit(LinksCompositeBase item)
        {
            if (item is DocumentLinks)
            {
                return this.Visit(item as DocumentLinks);
            }
            if (item is Link)
            {
                return this.Visit(item as Link);
            }
            throw new InvalidOperationException();
        }
        #endregion

        #region Private Methods
        #region DocumentLinks items

        protected virtual LinksVisitorAction VisitDocumentLinksStart(DocumentLinks item)
        {
            return LinksVisitorAction.Continue;
        }

        protected virtual LinksVisitorAction VisitDocumentLinksEnd(DocumentLinks item)
        {
            return LinksVisitorAction.Continue;
        }

        public LinksVisitorAction Visit(DocumentLinks item)
        {
            var action = this.VisitDocumentLinksStart(item);
            if (action == LinksVisitorAction.Stop)
            {
                return action;
            }
            if (action == LinksVisitorAction.Continue)
            {
                foreach (var child in item.Children)
                {
                    // Stop from any child, including a nested collection, is passed straight up,
                    // so the whole walk ends.
                    if (child.Accept(this) == LinksVisitorAction.Stop)
                    {
                        return LinksVisitorAction.Stop;
                    }
                }
                // The end hook's return value is ignored.
                this.VisitDocumentLinksEnd(item);
            }

            // SkipThisNode from the start hook still returns Continue, so the caller goes on to
            // the next sibling.
            return LinksVisitorAction.Continue;
        }
        #endregion
        #region Link

        protected virtual LinksVisitorAction VisitLink(Link item)
        {
            return LinksVisitorAction.Continue;
        }

        public LinksVisitorAction Visit(Link item)
        {
            return this.VisitLink(item);
        }
        #endregion
        #endregion
    }
}
