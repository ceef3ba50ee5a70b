/*
 * A run variant that shares RunData's text, highlight colour, role and metadata. It writes an
 * "EmphasisData" element instead of "RunData", and it clones into an EmphasisData so the type
 * survives a copy. Only the role and the text go to XML; the highlight colour and the metadata are
 * kept by DeepClone but not by a save and load.
 */
using System.Xml.Linq;
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
	public class EmphasisData : RunData, IDocumentVisitorVisitable
	{
		public ParaData Parent
		{
			get { return parent as ParaData; }
			set { if (value != Parent) SetParent(value); }
		}

		/// <summary>
		/// Overridden so that visitor.Visit is resolved with the static type EmphasisData rather
		/// than RunData.
		/// </summary>
		public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
		{
			return visitor.Visit(this);
		}

		public override XElement CreateXElement()
		{
			var element = new XElement("EmphasisData");
			OnCreateXElement(element);
			return element;
		}

		public override object DeepClone()
		{
			var target = new EmphasisData();
			OnCopyProperties(target);
			return target;
		}

		public override void ReadXElement(XElement element)
		{
			OnReadXElement(element);
		}

		private void OnCopyProperties(EmphasisData target)
		{
			target.Text = Text;
			target.HighlighColor = HighlighColor;
			target.Role = Role;
			target.MetaData = MetaData == null ? null : MetaData.Clone();
		}

		/// <summary>
		/// Setting Value replaces the child nodes but keeps attributes, so the role attribute added
		/// first stays.
		/// </summary>
		private void OnCreateXElement(XElement element)
		{
			element.Add(RepositoryHelpers.CreateXAttribute(Role, "role"));
			element.Value = Text ?? string.Empty;
		}

		private void OnReadXElement(XElement element)
		{
			Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
			Text = RepositoryHelpers.ReadValueAsString(element);
		}
	}
}
