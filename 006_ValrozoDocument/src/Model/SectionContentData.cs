/*
 * Empty abstract tier over DocumentBase that BlockData derives from.
 */
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
	public abstract class SectionContentData : DocumentBase
	{}
}
