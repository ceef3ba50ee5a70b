using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// An entry of the table of contents, one per section. Adding an entry makes this entry its
    /// parent.
    /// </summary>
    public class TableOfContentEntry : ModelBase, ITableOfContentItem
    {
        private readonly List<TableOfContentEntry> children = new List<TableOfContentEntry>();

        public IEnumerable<ITableOfContentItem> Children
        {
            get { return children; }
        }

        public bool HasChildren
        {
            get { return children.Count > 0; }
        }

        public string Name { get; set; }
        public ITableOfContentItem Parent { get; private set; }

        /// <summary>
        /// The verdict of the section this entry stands for.
        /// </summary>
        public VerdictViewPort VerdictViewPort { get; private set; }

        /// <summary>
        /// Pre-order, depth first.
        /// </summary>
        private IEnumerable<TableOfContentEntry> Descendants
        {
            get { return children.SelectMany(x => new[] { x }.Concat(x.Descendants)); }
        }

        public void Add(TableOfContentEntry entry)
        {
            children.Add(entry);
            entry.Parent = this;
        }

        public void DoOnSelfAndDecendants(Action<ITableOfContentItem> action, bool skipSelf)
        {
            if (!skipSelf)
            {
                action(this);
            }

            foreach (var entry in Descendants)
            {
                action(entry);
            }
        }

        public ITableOfContentItem FindDecendantById(string id)
        {
            return Descendants.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Follows the first child down to an entry without children.
        /// </summary>
        public ITableOfContentItem FindFirstLeaf()
        {
            return HasChildren ? children[0].FindFirstLeaf() : this;
        }

        public void SetVerdictViewPort(VerdictViewPort viewPort)
        {
            VerdictViewPort = viewPort;
            NotifyPropertyChanged("VerdictViewPort");
        }
    }
}
