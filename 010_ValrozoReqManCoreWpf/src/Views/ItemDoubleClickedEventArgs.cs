/*
 * Event data for a double click in the document tree, carrying the clicked document part.
 */
using System;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    [Serializable]
    public class ItemDoubleClickedEventArgs : EventArgs
    {
        public ItemDoubleClickedEventArgs(IDocumentPart item)
        {
            Item = item;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public IDocumentPart Item { get; private set; }
    }
}
