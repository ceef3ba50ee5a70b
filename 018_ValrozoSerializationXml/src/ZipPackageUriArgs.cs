/*
 * Event data for ZipPackageDataStore's path and relationship-type events, carrying the resource
 * name and a default Value; a handler may change Value and set Handled so that the store uses its
 * value.
 */
#region Using Directives
using System;
using System.Diagnostics.Contracts;
#endregion

namespace Valrozo.Serialization.Xml
{
    public class ZipPackageUriArgs : EventArgs
    {
        #region Constructors and Destructors

        public ZipPackageUriArgs(string resourceName, string defaultValue)
        {
            Contract.Requires(!string.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            Contract.Requires(!string.IsNullOrEmpty(defaultValue), "defaultValue is null or empty.");

            this.resourceName = resourceName;
            Value = defaultValue;
        }

        #endregion

        #region Fields

        private readonly string resourceName;

        #endregion

        #region Public Properties

        /// <summary>
        /// Unless a handler sets this to true, the store ignores any change to Value.
        /// </summary>
        public bool Handled { get; set; }

        public string ResourceName
        {
            get { return resourceName; }
        }

        public string Value { get; set; }

        #endregion
    }
}
