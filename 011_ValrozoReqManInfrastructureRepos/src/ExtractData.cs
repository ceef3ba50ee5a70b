/*
 * Abstract base for extract data, derived from SectionContentData: each subclass renders its
 * content as XAML elements for a requested language, and every instance carries an Id and an
 * Informative flag.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    public abstract class ExtractData : SectionContentData
    {
        #region Fields

        string id;

        #endregion Fields

        #region Public Methods and Operators

        public abstract IEnumerable<XElement> GetXamlElements(string language);

        #endregion Public Methods and Operators

        #region Public Properties

        public string Id
        {
            // When no Id has been set, a GUID is generated on the first read and kept, so repeated
            // reads agree; assigning null makes the next read generate a new one.
            get { return this.id ?? (this.id = Guid.NewGuid().ToString()); }
            set { this.id = value; }
        }

        public bool Informative { get; set; }

        #endregion Public Properties
    }
}
