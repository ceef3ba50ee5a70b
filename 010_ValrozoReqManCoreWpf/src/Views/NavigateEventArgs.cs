/*
 * Event data carrying the target the history moved to; a null or empty target is rejected at
 * construction, so handlers can rely on Target having at least one character.
 */
using System;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    public class NavigateEventArgs : EventArgs
    {
        public NavigateEventArgs(string target)
        {
            if (string.IsNullOrEmpty(target))
            {
                throw new ArgumentException("target is null or empty.", "target");
            }
            Contract.EndContractBlock();

            Target = target;
        }

        public string Target { get; private set; }
    }
}
