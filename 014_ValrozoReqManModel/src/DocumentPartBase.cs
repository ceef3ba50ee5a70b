/*
 * Keeps one node of a section's display document: its children, titles, XAML content and verdict
 * view port. Add links each child to this node as parent, the descendant properties walk the
 * subtree lazily, and the verdict view port is set through a method that notifies bound views.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// Common part of the display document nodes. Adding a part makes this node its parent.
    /// </summary>
    public abstract class DocumentPartBase : ModelBase, IDocumentPart
    {
        private readonly List<IDocumentPart> children = new List<IDocumentPart>();

        public IEnumerable<IDocumentPart> Children
        {
            get { return children; }
        }

        public string ContentAsDocumentXaml { get; set; }

        /// <summary>
        /// Pre-order, depth first.
        /// </summary>
        public IEnumerable<IDocumentPart> Descendants
        {
            // Computed again on each enumeration; for children A (holding B) and C, it yields A,
            // B, C.
            get { return children.SelectMany(x => x.DescendantsAndSelf); }
        }

        public IEnumerable<IDocumentPart> DescendantsAndSelf
        {
            get { return new IDocumentPart[] { this }.Concat(Descendants); }
        }

        public bool HasChildren
        {
            get { return children.Count > 0; }
        }

        public IDocumentPart Parent { get; set; }
        public string TitleFull { get; set; }
        public string TitleNumber { get; set; }
        public string TitleText { get; set; }

        /// <summary>
        /// The verdict of the requirement this part shows.
        /// </summary>
        public VerdictViewPort VerdictViewPort { get; private set; }

        public void Add(IDocumentPart entry)
        {
            children.Add(entry);
            // Parent is set after the insert; a part added to two nodes is listed under both, but
            // its Parent names only the last one.
            entry.Parent = this;
        }

        public void DoOnSelfAndDecendants(Action<IDocumentPart> action, bool skipSelf)
        {
            foreach (var part in skipSelf ? Descendants : DescendantsAndSelf)
            {
                action(part);
            }
        }

        public IDocumentPart FindDecendantById(string id)
        {
            // The node itself is not searched; the first match in pre-order is returned, or null
            // when none matches.
            return Descendants.FirstOrDefault(x => x.Id == id);
        }

        public void SetVerdictViewPort(VerdictViewPort viewPort)
        {
            VerdictViewPort = viewPort;
            NotifyPropertyChanged("VerdictViewPort");
        }
    }
}
