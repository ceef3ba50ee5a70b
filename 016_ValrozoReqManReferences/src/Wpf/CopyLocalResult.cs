/*
 * Holds the relative and absolute paths returned by ReferenceUtilities.CopyImageLocale for a
 * copied image. Both must be non-empty at construction, and the class sets them nowhere else.
 */
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.References.Wpf
{
    public class CopyLocalResult
    {
        public CopyLocalResult(string relativePath, string absolutePath)
        {
            Contract.Requires(!string.IsNullOrEmpty(relativePath));
            Contract.Requires(!string.IsNullOrEmpty(absolutePath));

            RelativePath = relativePath;
            AbsolutePath = absolutePath;
        }

        public string AbsolutePath { get; private set; }
        public string RelativePath { get; private set; }
    }
}
