using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using System;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	/// <summary>Used for serialization and deserialization of <see cref="AttachedFileInfo" /> objects.</summary>
	public sealed class AttachedFileInfoSerializer : EntityObjectSerializerBase<AttachedFileInfo>
	{
		/// <summary>Initializes a new instance of the <see cref="AttachedFileInfoSerializer" /> class.</summary>
		/// <param name="context">Data context.</param>
		public AttachedFileInfoSerializer(IDataLayer context)
			: base(context)
		{ }

		/// <summary>Gets a value indicating whether the serialized root set is a root collection (always true).</summary>
		public override Boolean IsRootCollection
		{
			get { return true; }
		}

		/// <summary>Gets the identifier for a specified item.</summary>
		/// <param name="item">Item for which identifier will be returned.</param>
		/// <returns>Identifier of the item.</returns>
		public override string GetIdForItem(AttachedFileInfo item)
		{
			return item.Id;
		}

		/// <summary>Gets the name of the resource.</summary>
		/// <returns>Name of the resource.</returns>
		public override string GetResourceName()
		{
			// This resource name decides where attached files are stored; changing it hides
			// existing attachments.
			return "AttachedFiles";
		}

		/// <summary>Registers the properties during construction.</summary>
		protected override void RegisterProperties()
		{
			// Id and MimeType become attributes, with MimeType stored under the name "Type";
			// renaming either attribute leaves files already written unreadable by this
			// serializer.
			Properties.AddAttribute(x => x.Id);

			Properties.AddAttribute(x => x.MimeType,
				name: "Type");

			// FileName and Data become child elements, so the file content travels inside the same
			// XML resource as its metadata.
			Properties.AddElement(x => x.FileName);
			Properties.AddElement(x => x.Data);
		}
	}
}
