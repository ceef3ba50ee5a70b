/*
 * Reads parts from a System.IO.Packaging package and passes each part's content to a
 * caller-supplied stream handler, DES-decrypting it first when a key was given. Open opens the
 * package at once, and it stays open until Close or Dispose. Each Load overload picks parts either
 * by path or by relationship type and sends every part through InternalLoad. Each load returns the
 * same instance, so calls can be chained. A disposed flag makes repeated Close or Dispose calls do
 * nothing.
 */
namespace Valrozo.Document.Repository
{
    using System;
    using System.Diagnostics.Contracts;
    using System.IO;
    using System.IO.Packaging;
    using System.Security.Cryptography;

    public class Unpackager : IDisposable
    {
        /// <summary>
        /// When null, parts are handed over as stored; Open rejects an empty key, so UseEncryption
        /// is false only for null.
        /// </summary>
        private readonly string encryptionKey;
        private readonly Package package;
        private bool disposed;

        /// <summary>
        /// The file stays open with the requested share mode for the whole life of the instance.
        /// </summary>
        private Unpackager(string fileName, string encryptionKey, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
        {
            this.encryptionKey = encryptionKey;
            package = Package.Open(fileName, fileMode, fileAccess, fileShare);
        }

        private bool UseEncryption
        {
            get { return encryptionKey.IsNotNullOrEmpty(); }
        }

        public static Unpackager Open(string fileName, string encryptionKey = null, FileMode fileMode = FileMode.Open, FileAccess fileAccess = FileAccess.Read, FileShare fileShare = FileShare.Read)
        {
            Contract.Requires(fileName.IsNotNullOrEmpty());
            Contract.Requires(encryptionKey == null || encryptionKey.Length > 0, "encryptionKey must either be null of contain data");

            return new Unpackager(fileName, encryptionKey, fileMode, fileAccess, fileShare);
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public Unpackager Load(Stream output, string documentPath)
        {
            Contract.Requires(output != null);
            Contract.Requires(documentPath.IsNotNullOrEmpty());

            var unpackager = InternalLoad(documentPath, partStream =>
            {
                // Rewinds before copying so the whole part reaches output; output itself is not
                // rewound afterwards.
                partStream.Position = 0;
                partStream.CopyTo(output);
            });
            return unpackager;
        }

        public Unpackager Load(Action<string, Stream> onHandleStream, params string[] documentPaths)
        {
            Contract.Requires(onHandleStream != null);

            // The lambda captures each path so the handler learns which part it is reading; parts
            // are loaded in array order.
            Array.ForEach(documentPaths, path => InternalLoad(path, partStream => onHandleStream(path, partStream)));

            return this;
        }

        public Unpackager Load(string relationshipType, Action<Stream> onHandleStream, Predicate<PackageRelationship> filter = null)
        {
            Contract.Requires(relationshipType.IsNotNullOrEmpty());
            Contract.Requires(onHandleStream != null);

            // A null filter accepts every relationship; each target's OriginalString is treated as
            // a part path.
            foreach (PackageRelationship relationship in package.GetRelationshipsByType(relationshipType))
            {
                if (filter == null || filter(relationship))
                {
                    InternalLoad(relationship.TargetUri.OriginalString, onHandleStream);
                }
            }

            return this;
        }

        private static void Decrypt(Stream source, Stream output, string key)
        {
            Contract.Requires(source != null);
            Contract.Requires(output != null);
            Contract.Requires(key.IsNotNullOrEmpty());

            using (var crypto = new DESCryptoServiceProvider())
            {
                // Key and IV are both the ASCII bytes of the same string; DES takes an 8-byte key,
                // so any other length makes this assignment throw.
                crypto.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(key);
                crypto.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(key);

                using (var decryptor = crypto.CreateDecryptor())
                {
                    var sourceBytes = source.GetBytes();
                    // The whole part is read into memory and decrypted in one final-block call,
                    // which also removes the padding.
                    var decryptedBytes = decryptor.TransformFinalBlock(sourceBytes, 0, sourceBytes.Length);
                    output.Write(decryptedBytes, 0, decryptedBytes.Length);
                }
            }
        }

        private void Dispose(bool disposing)
        {
            // Makes Close and Dispose safe to call more than once.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                package.Close();
            }

            disposed = true;
        }

        private Unpackager InternalLoad(string documentPath, Action<Stream> onHandleStream)
        {
            Contract.Requires(documentPath.IsNotNullOrEmpty());
            Contract.Requires(onHandleStream != null);

            // For example, "word/document.xml" becomes the part URI "/word/document.xml"; an
            // absolute path is rejected here.
            Uri documentUri = PackUriHelper.CreatePartUri(new Uri(documentPath, UriKind.Relative));
            // GetPart throws when no such part exists, which ends the current load.
            PackagePart part = package.GetPart(documentUri);

            using (Stream partStream = part.GetStream())
            {
                if (UseEncryption)
                {
                    using (var decryptedStream = new MemoryStream())
                    {
                        Decrypt(partStream, decryptedStream, encryptionKey);
                        decryptedStream.Position = 0;
                        // The handler gets a rewound stream that is disposed once it returns, so
                        // it must not keep a reference.
                        onHandleStream(decryptedStream);
                    }
                }
                else
                {
                    onHandleStream(partStream);
                }
            }

            return this;
        }
    }
}
