/*
 * A block node that holds one text string and a role, and is attached under a SectionData. It
 * writes both to a "BridgeheadData" element, with the text as the element value and the role as a
 * "role" attribute. It reads the same two back and clones by copying both onto a new instance.
 */
using System.Xml.Linq;
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
	public class BridgeheadData : BlockData, IDocumentVisitorVisitable
	{
		/// <summary>
		/// Casts the inherited parent, so a parent that is not a SectionData (a CitateBlockData,
		/// for instance) reads as null here; the setter calls SetParent only when the value
		/// changes.
		/// </summary>
		public SectionData Parent
		{
			get { return parent as SectionData; }
			set { if (value != Parent) SetParent(value); }
		}

		public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
		{
			return visitor.Visit(this);
		}

		public override XElement CreateXElement()
		{
			var element = new XElement("BridgeheadData");
			OnCreateXElement(element);
			return element;
		}

		public override object DeepClone()
		{
			var target = new BridgeheadData();
			OnCopyProperties(target);
			return target;
		}

		public override void ReadXElement(XElement element)
		{
			OnReadXElement(element);
		}

		public string Text { get; set; }

		private void OnCopyProperties(BridgeheadData target)
		{
			target.Role				= Role;
	 		target.Text				= Text;
		}

		private void OnCreateXElement(XElement element)
		{
			// XElement.Value rejects null, so a null Text is stored as an empty string.
			element.Value = Text ?? string.Empty;
			element.Add(RepositoryHelpers.CreateXAttribute(Role, "role"));
		}

		private void OnReadXElement(XElement element)
		{
			Text		= RepositoryHelpers.ReadValueAsString(element);
			Role		= RepositoryHelpers.ReadAttributeAsString(element, "role");
		}
	}
}
