/*
 * Keeps a browser-like history of navigation targets with a current position. Add records a new
 * target after the current one and drops any forward entries, while SetHome restarts the history
 * from a single entry; neither of them raises Navigate. GoBack, GoForward and GoHome only move the
 * position and raise Navigate with the new target, leaving the actual loading to the listener.
 */
namespace Valrozo.ReqMan.Core.Wpf.Views
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;

    public class Navigator
    {
        private readonly List<NavigationEntry> navigationEntries;

        public Navigator()
        {
            navigationEntries = new List<NavigationEntry>();
        }

        public event EventHandler<NavigateEventArgs> Navigate;

        public bool CanGoBack
        {
            // This needs a current entry other than the first, so it is false with one entry or
            // none.
            get { return navigationEntries.Count > 1 && Current != navigationEntries[0]; }
        }

        public bool CanGoForward
        {
            get { return navigationEntries.Count > 1 && Current != navigationEntries[navigationEntries.Count - 1]; }
        }

        public bool CanGoHome
        {
            // Home is always the first entry, so going home is possible exactly when going back
            // is.
            get { return CanGoBack; }
        }

        private NavigationEntry Current { get; set; }

        public void Add(string target, string title)
        {
            if (string.IsNullOrEmpty(target))
            {
                throw new ArgumentException("target is null or empty.", "target");
            }
            Contract.EndContractBlock();

            // Entries after the current one are dropped first: with A, B, C and current at A, i is
            // 1 and c is 2, so only A remains and Add(D) leaves A, D.
            if (CanGoForward)
            {
                int i = GetIndexOfCurrent() + 1;
                int c = navigationEntries.Count - i;
                navigationEntries.RemoveRange(i, c);
            }
            navigationEntries.Add(new NavigationEntry(target, title));
            Current = navigationEntries.Last();
        }

        public void GoBack()
        {
            if (CanGoBack)
            {
                Current = navigationEntries[GetIndexOfCurrent() - 1];
                FireNavigateEvent();
            }
        }

        public void GoForward()
        {
            if (CanGoForward)
            {
                Current = navigationEntries[GetIndexOfCurrent() + 1];
                FireNavigateEvent();
            }
        }

        public void GoHome()
        {
            if (CanGoHome)
            {
                Current = navigationEntries[0];
                FireNavigateEvent();
            }
        }

        public void Reset()
        {
            navigationEntries.Clear();
            // Clearing Current as well makes CanGoBack and CanGoForward false until the next Add.
            Current = null;
        }

        public void SetHome(string target, string title)
        {
            if (string.IsNullOrEmpty(target))
            {
                throw new ArgumentException("target is null or empty.", "target");
            }
            Contract.EndContractBlock();

            Reset();
            Add(target, title);
        }

        protected virtual void OnNavigate(NavigateEventArgs e)
        {
            EventHandler<NavigateEventArgs> handler = Navigate;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void FireNavigateEvent()
        {
            OnNavigate(new NavigateEventArgs(Current.Target));
        }

        private int GetIndexOfCurrent()
        {
            // IndexOf compares entry references because NavigationEntry does not override Equals,
            // so repeated targets still resolve to the current position.
            return navigationEntries.IndexOf(Current);
        }

        private class NavigationEntry
        {
            public NavigationEntry(string target, string title)
            {
                Target = target;
                Title = title;
            }

            public string Target { get; private set; }

            public string Title { get; private set; }
        }
    }
}
