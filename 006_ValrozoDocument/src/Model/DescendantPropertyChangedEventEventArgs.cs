using System;

namespace Valrozo.Document.Model
{
	/// <summary>
	/// Event data for a property change raised somewhere below the receiving node.
	/// Same shape as the links-model class, but declared separately in the document-content
	/// namespace.
	/// </summary>
	[Serializable]
	public class DescendantPropertyChangedEventEventArgs : EventArgs
	{
		public DescendantPropertyChangedEventEventArgs(string property, Object origin)
		{
			Property = property;
			Origin = origin;
		}
		/// <summary>
		/// Lets a handler mark the change as dealt with.
		/// </summary>
		public bool Handled { get; set; }

		/// <summary>
		/// The node whose property changed.
		/// </summary>
		public Object Origin { get; private set; }

		public string Property { get; private set; }
	}
}
