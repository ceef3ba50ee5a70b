namespace Valrozo.Document.Model
{
    using System;

    /// <summary>
    /// Same shape as the links-model class, but declared separately in the document-content
    /// namespace.
    /// </summary>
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

        public bool Handled { get; set; }

        public object Origin { get; private set; }

        public string Property { get; private set; }

        #endregion
    }
}
