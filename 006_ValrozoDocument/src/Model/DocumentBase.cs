/*
 * Adds an optional Role to CompositeBase; HasRole is false for null or empty.
 */
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
	public abstract class DocumentBase : CompositeBase
	{
		public bool HasRole { get { return !string.IsNullOrEmpty(Role); } }
		public string Role { get; set; }
	}
}
