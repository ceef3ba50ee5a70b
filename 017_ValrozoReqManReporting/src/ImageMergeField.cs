/*
 * Immutable description of an image merge field: its name, content type and a delegate that yields
 * the image bytes when called.
 */
namespace Valrozo.ReqMan.Reporting
{
    using System;
    using System.Diagnostics.Contracts;

    using Valrozo.ReqMan.Infrastructure;

    public class ImageMergeField
    {
        #region constructors

        public ImageMergeField(string fieldName, Func<byte[]> getImage, Mime contentType)
        {
            Contract.Requires(!String.IsNullOrEmpty(fieldName), "fieldName is null or empty.");
            Contract.Requires(getImage != null, "getImage is null.");
            Contract.Requires(contentType != null, "contentType is null.");

            FieldName = fieldName;
            GetImage = getImage;
            ContentType = contentType;
        }

        #endregion

        #region properties

        public string FieldName { get; private set; }

        public Mime ContentType { get; private set; }

        /// <summary>
        /// The bytes are produced only when the delegate is invoked, not when this object is
        /// constructed.
        /// </summary>
        public Func<byte[]> GetImage { get; private set; }

        #endregion
    }
}
