/*
 * Empty abstract tier under SectionContentData from which block nodes derive.
 */
namespace Valrozo.Document.Model
{
	public abstract class BlockData : SectionContentData
	{}
}
