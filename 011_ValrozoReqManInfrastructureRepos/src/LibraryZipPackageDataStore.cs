/*
 * Maps library package resource names to document paths inside the zip package. The manifest and
 * checklist icon names get fixed paths under properties, and every request is passed on to the
 * base handler afterwards.
 */
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    internal class LibraryZipPackageDataStore : ZipPackageDataStore
    {
        public LibraryZipPackageDataStore(string uriBase = "content" ,string relationshipBase = "http://schemas.valrozo.example") : base(uriBase, relationshipBase) { }

        protected override void OnProvideDocumentPath(object sender, ZipPackageUriArgs e)
        {
            if (e.ResourceName == "Manifest")
            {
                // For example, "Manifest" maps to properties/Manifest.xml.
                e.Value = string.Format("properties/{0}.xml", e.ResourceName);
                e.Handled = true;
            }
            else if (e.ResourceName == "ChecklistIcon")
            {
                // The format string has no placeholder, so this path is the same whatever the
                // resource name.
                e.Value = string.Format("properties/ChecklistIcon.png", e.ResourceName);
                e.Handled = true;
            }
            base.OnProvideDocumentPath(sender, e);
        }
    }
}
