using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	/// <summary>Used for serialization and deserialization of <see cref="LibraryManifest" /> objects.</summary>
	public sealed class LibraryManifestSerializer : EntityObjectSerializerBase<LibraryManifest>
	{
		/// <summary>Initializes a new instance of the <see cref="LibraryManifestSerializer" /> class.</summary>
		/// <param name="context">Data context.</param>
		public LibraryManifestSerializer(IDataLayer context)
			: base(context)
		{ }

		/// <summary>Gets a value indicating whether the serialized root set is a singleton.</summary>
		/// <value><c>true</c>&#160;if the root set is a singleton; otherwise, <c>false</c>.</value>
		public override bool IsSingleton
		{
			// A singleton root set holds exactly one manifest per library, which is read through
			// GetSingleton.
			get { return true; }
		}

		/// <summary>Gets the identifier for a specified item.</summary>
		/// <param name="item">Item for which identifier will be returned.</param>
		/// <returns>Identifier of the item or null if no identifier can be retrieved.</returns>
		public override string GetIdForItem(LibraryManifest item)
		{
			return item.Id;
		}

		/// <summary>Gets the name of the resource.</summary>
		/// <returns>Name of the resource.</returns>
		public override string GetResourceName()
		{
			// The manifest is stored under this resource name, so existing libraries depend on it
			// staying unchanged.
			return "Manifest";
		}

		/// <summary>Registers the properties during construction.</summary>
		protected override void RegisterProperties()
		{
			// Manifest
			Properties.AddAttribute(x => x.Id);
			// Id, Version, Language and CreationDate become attributes and the rest become child
			// elements; moving a property between the two changes the stored format.
			Properties.AddAttribute(x => x.Version);
			Properties.AddAttribute(x => x.Language);
			Properties.AddElement(x => x.DisplayName);
			Properties.AddElement(x => x.ReportingDefaultTitle);
			Properties.AddElement(x => x.ReportingDefaultSubTitle);
			Properties.AddElement(x => x.ReportingCanCreateSummaryForMachineryDirectiveIIBDeclaration);
			// AssessmentCheckLevelCount and AssessmentDefaultCheckLevel are stored separately;
			// nothing here checks that the default lies within the count.
			Properties.AddElement(x => x.AssessmentCheckLevelCount);
			Properties.AddElement(x => x.AssessmentDefaultCheckLevel);
			Properties.AddAttribute(x => x.CreationDate);
			Properties.AddElement(x => x.Scope);
			Properties.AddElement(x => x.SourceDescription);
			Properties.AddElement(x => x.SourceLink);
			Properties.AddElement(x => x.GuideFileName);
		}
	}
}
