/*
 * Sets how a project zip package resolves resource names. One legacy name gets a fixed
 * relationship type URI, and the application information and libraries names get fixed document
 * paths under properties. Each override sets Value and Handled for its own names, then always
 * calls the base handler.
 */
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    public class ProjectZipPackageDataStore : ZipPackageDataStore
    {
        public ProjectZipPackageDataStore(string uriBase = "content", string relationshipBase = "http://schemas.valrozo.example") : base(uriBase, relationshipBase) { }

        protected override void OnProvideRelationshipType(object sender, ZipPackageUriArgs e)
        {
            // Only this exact, case-sensitive name is remapped, and any other name reaches the
            // base unchanged.
            if (e.ResourceName == "Legacy_Version1Appinfo")
            {
                e.Value = "http://schemas.valrozo.example/reqman/2009/applicationinfo";
                e.Handled = true;
            }

            base.OnProvideRelationshipType(sender, e);
        }

        protected override void OnProvideDocumentPath(object sender, ZipPackageUriArgs e)
        {
            if (e.ResourceName == "ApplicationInformation")
            {
                e.Value = @"properties\ApplicationInformation.xml";
                e.Handled = true;
            }
            
            else if (e.ResourceName == "Libraries")
            {
                e.Value = @"properties\Libraries.xml";
                e.Handled = true;
            }
                base.OnProvideDocumentPath(sender, e);
        }
    }
}
