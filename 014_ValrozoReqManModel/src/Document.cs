using System.Collections.Generic;
using System.Linq;

namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// The display document of a section. Its parts keep no parent, so the top parts are the roots
    /// of a document tree.
    /// </summary>
    public class Document
    {
        private readonly List<IDocumentPart> children = new List<IDocumentPart>();

        public IEnumerable<IDocumentPart> Children
        {
            get { return children; }
        }

        public IEnumerable<IDocumentPart> Descendants
        {
            get { return children.SelectMany(x => x.DescendantsAndSelf); }
        }

        public void Add(IDocumentPart part)
        {
            children.Add(part);
        }
    }
}
