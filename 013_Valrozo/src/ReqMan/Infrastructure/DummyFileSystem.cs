/*
 * Implements IFileSystemProxy without touching the disk. Each of the four operations forwards its
 * arguments to a matching delegate property that the caller assigns, so file enumeration,
 * existence checks and XML load and save can be scripted for each case. When a delegate is left
 * unset, the operation returns a neutral result instead of throwing.
 */
namespace Valrozo.ReqMan.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public class DummyFileSystem : IFileSystemProxy
    {
        public Func<string, string, SearchOption, IEnumerable<string>> OnDirectoryEnumerateFiles { get; set; }

        public Func<string, bool> OnFileExists { get; set; }

        public Func<string, XDocument> OnXDocumentLoad { get; set; }

        public Action<XDocument, string> OnXDocumentSave { get; set; }

        public IEnumerable<string> DirectoryEnumerateFiles(string path, string searchPatern, SearchOption searchOption)
        {
            // With no callback this yields an empty sequence, so callers can enumerate without a
            // null check; likewise FileExists reports false and XDocumentLoad returns null.
            return OnDirectoryEnumerateFiles == null ? Enumerable.Empty<string>() : OnDirectoryEnumerateFiles(path, searchPatern, searchOption);
        }

        public bool FileExists(string path)
        {
            return OnFileExists != null && OnFileExists(path);
        }

        public XDocument XDocumentLoad(string path)
        {
            return OnXDocumentLoad == null ? null : OnXDocumentLoad(path);
        }

        public void XDocumentSave(XDocument document, string path)
        {
            if (OnXDocumentSave != null)
            {
                OnXDocumentSave(document, path);
            }
        }


    }
}
