/*
 * An inline text node under a ParaData that holds text, a highlight colour, metadata and a role.
 * It saves the role and the text into a "RunData" element and reads them back. Cloning copies all
 * four values, with the metadata going through its own Clone.
 */
using System.Xml.Linq;
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
	public class RunData : InlineData, IDocumentVisitorVisitable
	{
		public string HighlighColor { get; set; }

		public IMetaData MetaData { get; set; }

		public string Text { get; set; }

		/// <summary>
		/// A parent that is not a ParaData reads as null; SetParent runs only when the value
		/// differs.
		/// </summary>
		public ParaData Parent
		{
			get { return parent as ParaData; }
			set { if (value != Parent) SetParent(value); }
		}

		public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
		{
			return visitor.Visit(this);
		}

		public override XElement CreateXElement()
		{
			var element = new XElement("RunData");
			OnCreateXElement(element);
			return element;
		}

		public override object DeepClone()
		{
			var target = new RunData();
			OnCopyProperties(target);
			return target;
		}

		public override void ReadXElement(XElement element)
		{
			OnReadXElement(element);
		}

		/// <summary>
		/// Assigns the result of MetaData.Clone() when metadata is present, and leaves null
		/// otherwise.
		/// </summary>
		private void OnCopyProperties(RunData target)
		{
			target.Text = Text;
			target.HighlighColor = HighlighColor;
			target.Role = Role;
			target.MetaData = MetaData == null ? null : MetaData.Clone();
		}

		/// <summary>
		/// The ?? is needed because XElement.Value throws on null, so a null Text is saved as
		/// empty.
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
