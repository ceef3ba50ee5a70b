/*
 * Declares a Visit overload for each document node type, covering paragraphs, lists, images,
 * footnotes, hyperlinks, inline runs and table parts, plus one taking CompositeBase. Every
 * overload returns a DocumentVisitorAction, so a visitor can continue, skip a node or stop the
 * walk.
 */
namespace Valrozo.Document.Model
{
    public interface IDocumentVisitor
    {
        /// <summary>
        /// The base-type overload lets a caller holding only a CompositeBase reach a visitor;
        /// LinksVisitor has the same shape, dispatching by runtime type and throwing on unknown
        /// subtypes.
        /// </summary>
        DocumentVisitorAction Visit(CompositeBase item);
        DocumentVisitorAction Visit(DocumentData item);
        DocumentVisitorAction Visit(HyperlinkData item);
        DocumentVisitorAction Visit(ListData item);
        DocumentVisitorAction Visit(ListItemData item);
        DocumentVisitorAction Visit(ParaData item);
        DocumentVisitorAction Visit(ImageData item);
        DocumentVisitorAction Visit(SectionData item);
        DocumentVisitorAction Visit(CitateBlockData item);
        DocumentVisitorAction Visit(FootnoteContentData item);
        DocumentVisitorAction Visit(BridgeheadData item);
        DocumentVisitorAction Visit(FootnoteReferenceData item);
        DocumentVisitorAction Visit(HyperlinkTargetData item);
        DocumentVisitorAction Visit(RunData item);
        DocumentVisitorAction Visit(SuperscriptData item);
        DocumentVisitorAction Visit(SubscriptData item);
        DocumentVisitorAction Visit(EmphasisData item);
        DocumentVisitorAction Visit(InfoData item);
        DocumentVisitorAction Visit(TableData item);
        DocumentVisitorAction Visit(TableColumnDefinitionData item);
        DocumentVisitorAction Visit(TableHeaderRowGroupData item);
        DocumentVisitorAction Visit(TableBodyRowGroupData item);
        DocumentVisitorAction Visit(TableFooterRowGroupData item);
        DocumentVisitorAction Visit(TableRowData item);
        DocumentVisitorAction Visit(TableCellData item);
    }
}
