/*
 * Carries the name of a changed property and the object it changed on, and is marked Serializable.
 */
namespace Valrozo.Document.Links.Model
{
    using System;

    [Serializable]
    public class DescendantPropertyChangedEventEventArgs : EventArgs
    {
        #region Construction / Destruction

        public DescendantPropertyChangedEventEventArgs(string property, object origin)
        {
            this.Property = property;
            this.Origin = origin;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Unlike Origin and Property, which are fixed at construction, Handled stays writable
        /// after the event is created.
        /// </summary>
        public bool Handled { get; set; }

        public object Origin { get; private set; }

        public string Property { get; private set; }

        #endregion
    }
}
