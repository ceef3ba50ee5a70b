using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using Valrozo.Document.Repository;
using Valrozo.Document.Model;

namespace Valrozo.ReqMan.Infrastructure
{
	/// <summary>
	/// The Zip Package Data Store for the ReqMan application
	/// </summary>
	public class ProjectZipPackageDataStore : ZipPackageDataStore
	{
		#region Constructors
		public ProjectZipPackageDataStore(string uriBase = "content", string relationshipBase = "http://schemas.vendor.example")
			: base(uriBase, relationshipBase)
		{
		}
		#endregion

		#region EventHandlers
		protected override void OnProvideDocumentPath(object sender, ZipPackageUriArgs e)
		{
			// Short-and-sweet review of current file structure. When new Document is added, it has to be added in here.
			if (e.ResourceName == "ApplicationInformation")
			{
				// Names match exactly and case-sensitively; any other name falls through to the
				// base handler.
				e.Value = "properties/ApplicationInformation.xml";
				e.Handled = true;
			}
			else if (e.ResourceName == "Libraries")
			{
				e.Value = "properties/Libraries.xml";
				e.Handled = true;
			}
			// Runs even when handled above, receiving e with Value and Handled already set.
			base.OnProvideDocumentPath(sender, e);
		}
		protected override void OnProvideRelationshipType(object sender, ZipPackageUriArgs e)
		{
			// Fake the relationship type to make it load the unknown types (legacy formats)
			if (e.ResourceName == "Legacy_Version1Appinfo")
			{
				// Legacy projects keep their application information under the first file
				// format's relationship type.
				e.Value = "http://schemas.valrozo.com/reqman/2009/applicationinfo";
				e.Handled = true;
			}
			base.OnProvideRelationshipType(sender, e);
		}
		#endregion
	}
}
