/*
 * Contract for a node in a table-of-contents tree. Each node has an id, a name, a read-only parent
 * and children, plus helpers to add entries, walk or search the subtree, find its first leaf and
 * attach a verdict view port.
 */
using System;
using System.Collections.Generic;

namespace Valrozo.ReqMan.Model
{
    public interface ITableOfContentItem
    {
        IEnumerable<ITableOfContentItem> Children { get; }
        bool HasChildren { get; }
        string Id { get; set; }
        string Name { get; set; }
        ITableOfContentItem Parent { get; }
        void Add(TableOfContentEntry entry);
        void DoOnSelfAndDecendants(Action<ITableOfContentItem> action, bool skipSelf);
        ITableOfContentItem FindDecendantById(string id);
        ITableOfContentItem FindFirstLeaf();
        void SetVerdictViewPort(VerdictViewPort viewPort);
    }
}
