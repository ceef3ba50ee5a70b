/*
 * Stores named resources as parts of a System.IO.Packaging zip package in the file FileName. Each
 * resource name maps to a part path and to a package-level relationship type; loads find the part
 * through the relationship, and saves write the part and add the relationship when the part is
 * new. Callers must open the package with OpenForReading or OpenForWriting before Exists,
 * LoadBytes, LoadDocument, SaveBytes, SaveDocument or Remove, which otherwise throw, and Close
 * releases it. When CryptoService is set, part contents are encrypted on save and decrypted on
 * load, and two events may replace the default path and relationship type.
 */
#region Using Directives
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
#endregion

namespace Valrozo.Serialization.Xml
{
    public class ZipPackageDataStore : IDataStore
    {
        #region Constructors and Destructors

        /// <summary>
        /// With the defaults, resource "Orders" maps to part path "content/Orders.xml" and
        /// relationship type "&lt;relationshipBase&gt;/Orders".
        /// </summary>
        public ZipPackageDataStore(string uriBase = "content", string relationshipBase = "http://schemas.valrozo.com")
        {
            // Both bases go into every path and relationship type built later, so empty values are
            // rejected up front.
            Contract.Requires(!string.IsNullOrEmpty(uriBase), "uriBase is null or empty.");
            Contract.Requires(!string.IsNullOrEmpty(relationshipBase), "relationshipBase is null or empty.");

            this.uriBase = uriBase;
            this.relationshipBase = relationshipBase;
        }

        #endregion

        #region Fields

        private readonly string relationshipBase;

        private readonly string uriBase;

        /// <summary>
        /// The open package, or null when closed; only Open and Close change it, and every resource
        /// operation requires it to be non-null.
        /// </summary>
        private Package package;

        #endregion

        #region Events

        /// <summary>
        /// Raised on each document-path lookup; a handler that sets Handled and a non-empty Value
        /// replaces the default path.
        /// </summary>
        public event EventHandler<ZipPackageUriArgs> ProvideDocumentPath;

        /// <summary>
        /// Raised on each relationship-type lookup, with the same Handled and Value rules as
        /// ProvideDocumentPath.
        /// </summary>
        public event EventHandler<ZipPackageUriArgs> ProvideRelationshipType;

        #endregion

        #region Public Properties

        /// <summary>
        /// True only when a file name is set and the file exists, the same conditions
        /// OpenForReading enforces.
        /// </summary>
        public bool CanRead
        {
            get { return !string.IsNullOrEmpty(FileName) && File.Exists(FileName); }
        }

        /// <summary>
        /// Writing needs only a name, because OpenForWriting creates the file when it is missing.
        /// </summary>
        public bool CanWrite
        {
            get { return !string.IsNullOrEmpty(FileName); }
        }

        /// <summary>
        /// When null, parts hold plain bytes or XML; when set, SaveBytes and SaveDocument encrypt
        /// through EncryptBytes, and LoadBytes and LoadDocument decrypt through DecryptStream.
        /// </summary>
        public ICryptoService CryptoService { get; set; }

        public string FileName { get; set; }

        #endregion

        #region IDataStore Members

        /// <summary>
        /// Closing a store that is already closed or was never opened does nothing; clearing the
        /// field lets a later Open create a new package.
        /// </summary>
        public void Close()
        {
            if (package == null)
            {
                return;
            }
            package.Close();
            package = null;
        }

        /// <summary>
        /// A resource counts as present when the package has at least one relationship of its type;
        /// the target part itself is not checked.
        /// </summary>
        public bool Exists(string resourceName)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resourceName), "resourceName is null or empty.");

            ThrowIfPackageIsNotOpened();
            string relationshipType = GetRelationshipType(resourceName);

            return package.GetRelationshipsByType(relationshipType).FirstOrDefault() != null;
        }

        /// <summary>
        /// Returns null when no relationship of the resource's type exists; when several exist,
        /// only the first is used.
        /// </summary>
        public byte[] LoadBytes(string resourceName)
        {
            ThrowIfPackageIsNotOpened();
            string relationshipType = GetRelationshipType(resourceName);
            PackageRelationship relationship = package.GetRelationshipsByType(relationshipType).FirstOrDefault();
            if (relationship != null)
            {
                // The part is found through the relationship's target URI, so a path chosen by a
                // ProvideDocumentPath handler at save time is followed without rebuilding it.
                PackagePart packagePart = package.GetPart(relationship.TargetUri);

                using (Stream part = packagePart.GetStream())
                {
                    // Without crypto the stream's bytes are returned as they are; with crypto the
                    // whole stream goes to DecryptStream and its result is returned.
                    if (CryptoService == null)
                    {
                        return BytesHelper.ToBytes(part);
                    }
                    else
                    {
                        return CryptoService.DecryptStream(part);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the resource as XML, or returns null when the package has no relationship of its
        /// type.
        /// </summary>
        public XDocument LoadDocument(string resourceName)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(resourceName), "resourceName is null or empty.");

            ThrowIfPackageIsNotOpened();

            string relationshipType = GetRelationshipType(resourceName);
            PackageRelationship relationship = package.GetRelationshipsByType(relationshipType).FirstOrDefault();
            if (relationship != null)
            {
                PackagePart packagePart = package.GetPart(relationship.TargetUri);

                using (Stream part = packagePart.GetStream())
                {
                    if (CryptoService == null)
                    {
                        // The reader is disposed before the method returns, and the outer using
                        // then disposes the part stream.
                        using (XmlReader partXmlReader = XmlReader.Create(part))
                        {
                            return XDocument.Load(partXmlReader);
                        }
                    }
                    else
                    {
                        // Encrypted parts cannot be parsed directly, so the decrypted bytes are
                        // converted to an XDocument.
                        return BytesHelper.ToXDocument(CryptoService.DecryptStream(part));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Opens read-only and requires the file to exist; the existence check runs even when a
        /// package is already open, in which case that package is kept as it is.
        /// </summary>
        public void OpenForReading()
        {
            EnsureFileExists();
            Open(FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Creates the file when it is missing; an already open package is reused unchanged.
        /// </summary>
        public void OpenForWriting()
        {
            EnsureFileNameIsSet();
            Open(FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }

        /// <summary>
        /// Deletes both the part and its relationship; a resource that has no relationship is
        /// silently ignored.
        /// </summary>
        public void Remove(string resourceName)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            ThrowIfPackageIsNotOpened();
            PackageRelationship relationship =
                package.GetRelationshipsByType(GetRelationshipType(resourceName)).FirstOrDefault();
            if (relationship != null)
            {
                package.DeletePart(relationship.TargetUri);
                package.DeleteRelationship(relationship.Id);
            }
        }

        public void SaveBytes(byte[] data, string resourceName)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            Contract.Requires<ArgumentNullException>(data != null, "data is null.");

            ThrowIfPackageIsNotOpened();

            // Either value may come from an event handler, and a handler that sets Handled with an
            // empty Value makes these calls throw.
            string documentPath = GetDocumentPath(resourceName);
            string relationshipType = GetRelationshipType(resourceName);

            // CreatePartUri turns a relative path such as content/Orders.xml into the part URI
            // /content/Orders.xml.
            var partUri = PackUriHelper.CreatePartUri(new Uri(documentPath, UriKind.Relative));

            // CreatePart cannot replace an existing part, so an existing part is deleted first.
            // Its relationship still points at the same URI and is kept. The new part's stream is
            // opened with FileMode.Create, so no bytes of the deleted part remain behind its data.
            bool existing = package.PartExists(partUri);
            if (existing)
            {
                package.DeletePart(partUri);
            }

            // Raw data is stored with a generic binary content type.
            PackagePart part = package.CreatePart(partUri, "application/octet-stream");
            using (Stream partStream = part.GetStream(FileMode.Create, FileAccess.Write))
            {
                if (CryptoService == null)
                {
                    partStream.Write(data, 0, data.Length);
                }
                else
                {
                    // The encrypted array is written instead of the input, so the part's length
                    // follows the output of EncryptBytes.
                    byte[] encrypted = CryptoService.EncryptBytes(data);
                    partStream.Write(encrypted, 0, encrypted.Length);
                }
            }

            // A relationship is added only for a new part; when re-saving, the relationship
            // already targeting this URI is kept.
            if (!existing)
            {
                package.CreateRelationship(part.Uri, TargetMode.Internal, relationshipType);
            }
        }

        /// <summary>
        /// Uses the same delete-then-recreate steps as SaveBytes, but writes XML under a text/xml
        /// content type.
        /// </summary>
        public void SaveDocument(XDocument document, string resourceName)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            Contract.Requires<ArgumentNullException>(document != null, "document is null.");

            ThrowIfPackageIsNotOpened();

            string documentPath = GetDocumentPath(resourceName);
            string relationshipType = GetRelationshipType(resourceName);

            Uri partUri = PackUriHelper.CreatePartUri(new Uri(documentPath, UriKind.Relative));

            bool existing = package.PartExists(partUri);
            if (existing)
            {
                package.DeletePart(partUri);
            }

            PackagePart part = package.CreatePart(partUri, "text/xml");
            using (Stream partStream = part.GetStream(FileMode.Create, FileAccess.Write))
            {
                if (CryptoService == null)
                {
                    // Plain XML is written indented and without an XML declaration.
                    using (
                        var writer = XmlWriter.Create(partStream,
                            new XmlWriterSettings {OmitXmlDeclaration = true, Indent = true}))
                    {
                        document.WriteTo(writer);
                    }
                }
                else
                {
                    // With crypto the document is first converted to bytes by BytesHelper and then
                    // encrypted, which is why LoadDocument decrypts before parsing.
                    byte[] encrypted = CryptoService.EncryptBytes(BytesHelper.ToBytes(document));
                    partStream.Write(encrypted, 0, encrypted.Length);
                }
            }

            if (!existing)
            {
                package.CreateRelationship(part.Uri, TargetMode.Internal, relationshipType);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Copying the delegate to a local keeps a handler removed on another thread between the
        /// null check and the call from causing a null invocation.
        /// </summary>
        protected virtual void OnProvideDocumentPath(object sender, ZipPackageUriArgs e)
        {
            var temp = ProvideDocumentPath;
            if (temp != null)
            {
                temp(sender, e);
            }
        }

        /// <summary>
        /// Uses the same local-copy pattern as OnProvideDocumentPath.
        /// </summary>
        protected virtual void OnProvideRelationshipType(object sender, ZipPackageUriArgs e)
        {
            var temp = ProvideRelationshipType;
            if (temp != null)
            {
                temp(sender, e);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The name is checked first, so a missing name gives the FileName message rather than the
        /// file-not-found one.
        /// </summary>
        private void EnsureFileExists()
        {
            EnsureFileNameIsSet();
            if (!File.Exists(FileName))
            {
                throw new InvalidOperationException(
                    string.Format("Can not open zip package. File does not exist: '{0}'.", FileName));
            }
        }

        private void EnsureFileNameIsSet()
        {
            if (string.IsNullOrEmpty(FileName))
            {
                throw new InvalidOperationException(
                    "Can not open zip-package. Property FileName in not set.");
            }
        }

        /// <summary>
        /// Example: with the default uriBase and resource Orders, the default path is
        /// content/Orders.xml; a handler must set Handled for its Value to be used, and a changed
        /// Value without Handled is ignored.
        /// </summary>
        private string GetDocumentPath(string resourceName)
        {
            string result = string.Format("{0}/{1}.xml", uriBase, resourceName);

            var args = new ZipPackageUriArgs(resourceName, result);
            OnProvideDocumentPath(this, args);
            if (args.Handled)
            {
                if (string.IsNullOrEmpty(args.Value))
                {
                    throw new InvalidOperationException("Value is null or empty");
                }
                return args.Value;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// With relationshipBase B and resource Orders the default type is B/Orders; Handled and
        /// Value follow the same rules as in GetDocumentPath.
        /// </summary>
        private string GetRelationshipType(string resourceName)
        {
            string result = string.Format("{0}/{1}", relationshipBase, resourceName);

            var args = new ZipPackageUriArgs(resourceName, result);
            OnProvideRelationshipType(this, args);
            if (args.Handled)
            {
                if (string.IsNullOrEmpty(args.Value))
                {
                    throw new InvalidOperationException("Value is null or empty");
                }
                return args.Value;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Does nothing while a package is open, so the mode and access of the first opening stay
        /// in force until Close.
        /// </summary>
        private void Open(FileMode mode, FileAccess fileAccess)
        {
            if (package != null)
            {
                return;
            }

            package = Package.Open(FileName, mode, fileAccess);
        }

        /// <summary>
        /// Guard called first by Exists, LoadBytes, LoadDocument, Remove, SaveBytes and
        /// SaveDocument.
        /// </summary>
        private void ThrowIfPackageIsNotOpened()
        {
            if (package == null)
            {
                throw new SerializationException("Package is not opened.");
            }
        }

        #endregion
    }
}
