/*
 * Contract for a node in a tree of document parts. Each part has an id, title pieces, XAML
 * content, a parent link and children. It also offers helpers to add a child, list descendants,
 * search them by id, run an action over the subtree and attach a verdict view port.
 */
using System;
using System.Collections.Generic;

namespace Valrozo.ReqMan.Model
{
    public interface IDocumentPart
    {
        IEnumerable<IDocumentPart> Children { get; }
        string ContentAsDocumentXaml { get; set; }
        IEnumerable<IDocumentPart> Descendants { get; }
        IEnumerable<IDocumentPart> DescendantsAndSelf { get; }
        bool HasChildren { get; }
        string Id { get; set; }
        IDocumentPart Parent { get; set; }
        string TitleFull { get; set; }
        string TitleNumber { get; set; }
        string TitleText { get; set; }
        void Add(IDocumentPart entry);
        void DoOnSelfAndDecendants(Action<IDocumentPart> action, bool skipSelf);
        IDocumentPart FindDecendantById(string id);
        void SetVerdictViewPort(VerdictViewPort viewPort);
    }
}
