/*
 * Walks a document tree depth first by double dispatch. Visit(CompositeBase) picks the typed
 * overload from the runtime type of the node. Each container overload calls its Start hook, then
 * calls Accept on every child, which calls back into the matching Visit overload for that child,
 * and finally calls its End hook. Leaf overloads call a single hook. All hooks are virtual and
 * return Continue by default, so a subclass overrides only the nodes it cares about. Stop from a
 * Start hook, a leaf hook or any descendant unwinds the whole walk; SkipThisNode from a Start hook
 * skips only that node's subtree.
 */
using System;
using System.Linq;

namespace Valrozo.Document.Model {
   /// <summary>
   /// No member here is abstract; a subclass that overrides no hook walks the whole tree, visits
   /// every node and returns Continue.
   /// </summary>
   public abstract class DocumentVisitor : IDocumentVisitor {
      #region IDocumentVisitor
      /// <summary>
      /// Dispatches through a chain of type tests, and the first one that matches wins, so a type
      /// that derives from another listed type must be tested before its base. A node whose type is
      /// not in the chain, and also a null item (for which every is test is false), ends in
      /// InvalidOperationException.
      /// </summary>
      public DocumentVisitorAction Visit(CompositeBase item) {
         if (item is DocumentData) return Visit(item as DocumentData);
         else if (item is HyperlinkData) return Visit(item as HyperlinkData);
         else if (item is ListData) return Visit(item as ListData);
         else if (item is ListItemData) return Visit(item as ListItemData);
         else if (item is ParaData) return Visit(item as ParaData);
         else if (item is ImageData) return Visit(item as ImageData);
         else if (item is SectionData) return Visit(item as SectionData);
         else if (item is CitateBlockData) return Visit(item as CitateBlockData);
         else if (item is FootnoteContentData) return Visit(item as FootnoteContentData);
         else if (item is BridgeheadData) return Visit(item as BridgeheadData);
         else if (item is FootnoteReferenceData) return Visit(item as FootnoteReferenceData);
         else if (item is HyperlinkTargetData) return Visit(item as HyperlinkTargetData);
         else if (item is RunData) return Visit(item as RunData);
         else if (item is SuperscriptData) return Visit(item as SuperscriptData);
         else if (item is SubscriptData) return Visit(item as SubscriptData);
         else if (item is EmphasisData) return Visit(item as EmphasisData);
         else if (item is InfoData) return Visit(item as InfoData);
         else if (item is TableData) return Visit(item as TableData);
         else if (item is TableColumnDefinitionData) return Visit(item as TableColumnDefinitionData);
         else if (item is TableHeaderRowGroupData) return Visit(item as TableHeaderRowGroupData);
         else if (item is TableBodyRowGroupData) return Visit(item as TableBodyRowGroupData);
         else if (item is TableFooterRowGroupData) return Visit(item as TableFooterRowGroupData);
         else if (item is TableRowData) return Visit(item as TableRowData);
         else if (item is TableCellData) return Visit(item as TableCellData);
         else throw new InvalidOperationException();
      }

      /// <summary>
      /// OnDocumentDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitDocumentDataStart(DocumentData item) {
         // Returning Continue here lets the walk descend into the sections; override and return
         // SkipThisNode to skip the whole document body, or Stop to abort.
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnDocumentDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitDocumentDataEnd(DocumentData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Container pattern shared by every overload below: Start hook, children in stored order,
      /// End hook. For example, if a document has two sections and the Start hook for the first
      /// returns SkipThisNode, that section's children and its End hook are skipped. Its Visit then
      /// returns Continue, and this loop goes on to the second section.
      /// </summary>
      public DocumentVisitorAction Visit(DocumentData item) {
         DocumentVisitorAction docDataStartAction = VisitDocumentDataStart(item);
         if (docDataStartAction == DocumentVisitorAction.Stop) { return docDataStartAction; }
         // SkipThisNode is turned into Continue so it never reaches the parent. Parent loops only
         // check for Stop, so the parent simply moves on to the next sibling.
         if (docDataStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var section in item.Children) {
            // Accept calls back into the visitor with the child's own static type, as
            // TableRowData.Accept shows. A Stop from any depth returns at once, and the End hooks
            // of this node and of every ancestor are then never called.
            if (section.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         // The End hook's return value is discarded, so returning Stop from an End hook does not
         // halt the walk; only Start hooks and leaf hooks can stop it.
         VisitDocumentDataEnd(item);

         // Reached only when no child returned Stop.
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On HyperlinkStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitHyperlinkDataStart(HyperlinkData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On HyperlinkEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitHyperlinkDataEnd(HyperlinkData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Same pattern as the document overload; the children of a hyperlink are visited between
      /// VisitHyperlinkDataStart and VisitHyperlinkDataEnd, so text collected there belongs to the
      /// link.
      /// </summary>
      public DocumentVisitorAction Visit(HyperlinkData item) {
         DocumentVisitorAction hrefStartAction = VisitHyperlinkDataStart(item);
         if (hrefStartAction == DocumentVisitorAction.Stop) { return hrefStartAction; }
         if (hrefStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var inline in item.Children) {
            if (inline.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitHyperlinkDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On ListDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitListDataStart(ListData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On ListDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitListDataEnd(ListData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// List items are visited in stored order; Start runs before the first item and End after the
      /// last, so a subclass can keep per-list state such as an item counter between them.
      /// </summary>
      public DocumentVisitorAction Visit(ListData item) {
         DocumentVisitorAction ulStartAction = VisitListDataStart(item);
         if (ulStartAction == DocumentVisitorAction.Stop) { return ulStartAction; }
         if (ulStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }
         
         foreach (var listItem in item.Children) {
            if (listItem.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; } 
         }

         VisitListDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On ListItemDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitListItemDataStart(ListItemData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On ListItemDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitListItemDataEnd(ListItemData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Each list item's children are dispatched through Accept, so a nested list inside an item
      /// recurses back into Visit(ListData).
      /// </summary>
      public DocumentVisitorAction Visit(ListItemData item) {
         DocumentVisitorAction liStartAction = VisitListItemDataStart(item);
         if (liStartAction == DocumentVisitorAction.Stop) { return liStartAction; }
         if (liStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var block in item.Children) {
            if (block.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitListItemDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On ParaDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitParaDataStart(ParaData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On ParaDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitParaDataEnd(ParaData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// A paragraph's inline children are visited between its Start and End hooks; skipping the
      /// paragraph in Start hides all of its inline content from the visitor.
      /// </summary>
      public DocumentVisitorAction Visit(ParaData item) {
         DocumentVisitorAction paragraphStartAction = VisitParaDataStart(item);
         if (paragraphStartAction == DocumentVisitorAction.Stop) { return paragraphStartAction; }
         if (paragraphStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var inline in item.Children) {
            if (inline.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitParaDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On ImageData
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitImageData(ImageData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Leaf node: there is no Start/End pair and nothing below it. The hook's result is returned
      /// unchanged, so Stop halts the parent's loop. SkipThisNode is passed up as is, and since a
      /// parent loop only checks for Stop, it acts like Continue there.
      /// </summary>
      public DocumentVisitorAction Visit(ImageData item) {
         return VisitImageData(item);
      }

      /// <summary>
      /// On SectionDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitSectionDataStart(SectionData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On SectionDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitSectionDataEnd(SectionData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Sections are the children the document overload iterates; a section's own children go
      /// through Accept, so any node type they contain is dispatched to its own overload.
      /// </summary>
      public DocumentVisitorAction Visit(SectionData item) {
         DocumentVisitorAction sectionStartAction = VisitSectionDataStart(item);
         if (sectionStartAction == DocumentVisitorAction.Stop) { return sectionStartAction; }
         if (sectionStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var content in item.Children) {
            if (content.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitSectionDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On CitateBlockDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitCitateBlockDataStart(CitateBlockData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On CitateBlockDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitCitateBlockDataEnd(CitateBlockData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Child blocks of the quotation block are visited between VisitCitateBlockDataStart and
      /// VisitCitateBlockDataEnd.
      /// </summary>
      public DocumentVisitorAction Visit(CitateBlockData item) {
         DocumentVisitorAction citeStartAction = VisitCitateBlockDataStart(item);
         if (citeStartAction == DocumentVisitorAction.Stop) { return citeStartAction; }
         if (citeStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var block in item.Children) {
            if (block.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitCitateBlockDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On FootnoteContentDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitFootnoteContentDataStart(FootnoteContentData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On FootnoteContentDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitFootnoteContentDataEnd(FootnoteContentData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Footnote content is visited like any other container; the walk itself does not link it to
      /// FootnoteReferenceData nodes elsewhere in the tree.
      /// </summary>
      public DocumentVisitorAction Visit(FootnoteContentData item) {
         DocumentVisitorAction footnoteStartAction = VisitFootnoteContentDataStart(item);
         if (footnoteStartAction == DocumentVisitorAction.Stop) { return footnoteStartAction; }
         if (footnoteStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var paragraph in item.Children) {
            if (paragraph.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitFootnoteContentDataEnd(item);

         return DocumentVisitorAction.Continue;
      }


      /// <summary>
      /// On BridgeheadData
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitBridgeheadData(BridgeheadData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Leaf overload: a single hook, with its result passed straight back to the caller.
      /// </summary>
      public DocumentVisitorAction Visit(BridgeheadData item) {
         return VisitBridgeheadData(item);
      }

      /// <summary>
      /// On FootnoteReferenceData
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitFootnoteReferenceData(FootnoteReferenceData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Leaf overload: the reference node itself is reported, and the footnote content it may
      /// point to is not visited from here.
      /// </summary>
      public DocumentVisitorAction Visit(FootnoteReferenceData item) {
         return VisitFootnoteReferenceData(item);
      }

      /// <summary>
      /// On HyperlinkTargetData
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitHyperlinkTargetData(HyperlinkTargetData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Leaf overload with a single hook and no children.
      /// </summary>
      public DocumentVisitorAction Visit(HyperlinkTargetData item) {
         return VisitHyperlinkTargetData(item);
      }

      /// <summary>
      /// On RunData
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitRunData(RunData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Leaf overload; runs are reported one by one as the enclosing container loop reaches them.
      /// </summary>
      public DocumentVisitorAction Visit(RunData item) {
         return VisitRunData(item);
      }

      /// <summary>
      /// On SuperscriptData
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitSuperscriptData(SuperscriptData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Leaf overload with a single hook and no children.
      /// </summary>
      public DocumentVisitorAction Visit(SuperscriptData item) {
         return VisitSuperscriptData(item);
      }

      /// <summary>
      /// On SubscriptData
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitSubscriptData(SubscriptData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Leaf overload with a single hook and no children.
      /// </summary>
      public DocumentVisitorAction Visit(SubscriptData item) {
         return VisitSubscriptData(item);
      }

      /// <summary>
      /// On EmphasisData
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitEmphasisData(EmphasisData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Leaf overload: the visitor does not descend into an emphasis node, so anything it holds is
      /// visible only through the node passed to VisitEmphasisData.
      /// </summary>
      public DocumentVisitorAction Visit(EmphasisData item) {
         return VisitEmphasisData(item);
      }

      /// <summary>
      /// On InfoData
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitInfoData(InfoData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Leaf overload with a single hook and no children.
      /// </summary>
      public DocumentVisitorAction Visit(InfoData item) {
         return VisitInfoData(item);
      }

      /// <summary>
      /// OnTableDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableDataStart(TableData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnTableDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableDataEnd(TableData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Every child of the table goes through Accept in stored order, whatever its type, so column
      /// definitions and row groups reach their own overloads in the order the table holds them.
      /// </summary>
      public DocumentVisitorAction Visit(TableData item) {
         DocumentVisitorAction tableStartAction = VisitTableDataStart(item);
         if (tableStartAction == DocumentVisitorAction.Stop) { return tableStartAction; }
         if (tableStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var definitionItem in item.Children) {
            if (definitionItem.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitTableDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// On TableColumnDefinitionData
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableColumnDefinitionData(TableColumnDefinitionData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Leaf overload for a column definition; the hook's result is passed straight back to the
      /// table loop.
      /// </summary>
      public DocumentVisitorAction Visit(TableColumnDefinitionData item) {
         return VisitTableColumnDefinitionData(item);
      }

      /// <summary>
      /// OnTableRowGroupDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableHeaderRowGroupDataStart(TableHeaderRowGroupData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnTableRowGroupDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableHeaderRowGroupDataEnd(TableHeaderRowGroupData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Header, body and footer row groups each have their own hook pair while sharing the same
      /// walk, so a subclass that treats all three alike must override all six hooks.
      /// </summary>
      public DocumentVisitorAction Visit(TableHeaderRowGroupData item) {
         DocumentVisitorAction tableRowGroupStartAction = VisitTableHeaderRowGroupDataStart(item);
         if (tableRowGroupStartAction == DocumentVisitorAction.Stop) { return tableRowGroupStartAction; }
         if (tableRowGroupStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var rowItem in item.Children) {
            if (rowItem.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitTableHeaderRowGroupDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnTableBodyRowGroupDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableBodyRowGroupDataStart(TableBodyRowGroupData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnTableBodyRowGroupDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableBodyRowGroupDataEnd(TableBodyRowGroupData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Same walk as the header group; its rows go through Accept to Visit(TableRowData).
      /// </summary>
      public DocumentVisitorAction Visit(TableBodyRowGroupData item) {
         DocumentVisitorAction tableRowGroupStartAction = VisitTableBodyRowGroupDataStart(item);
         if (tableRowGroupStartAction == DocumentVisitorAction.Stop) { return tableRowGroupStartAction; }
         if (tableRowGroupStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var rowItem in item.Children) {
            if (rowItem.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitTableBodyRowGroupDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnTableFooterRowGroupDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableFooterRowGroupDataStart(TableFooterRowGroupData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnTableFooterRowGroupDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableFooterRowGroupDataEnd(TableFooterRowGroupData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Same walk as the header group; its rows go through Accept to Visit(TableRowData).
      /// </summary>
      public DocumentVisitorAction Visit(TableFooterRowGroupData item) {
         DocumentVisitorAction tableRowGroupStartAction = VisitTableFooterRowGroupDataStart(item);
         if (tableRowGroupStartAction == DocumentVisitorAction.Stop) { return tableRowGroupStartAction; }
         if (tableRowGroupStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var rowItem in item.Children) {
            if (rowItem.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitTableFooterRowGroupDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnTableRowDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableRowDataStart(TableRowData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnTableRowDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableRowDataEnd(TableRowData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// Cells are visited left to right in stored order, between VisitTableRowDataStart and
      /// VisitTableRowDataEnd.
      /// </summary>
      public DocumentVisitorAction Visit(TableRowData item) {
         DocumentVisitorAction tableRowStartAction = VisitTableRowDataStart(item);
         if (tableRowStartAction == DocumentVisitorAction.Stop) { return tableRowStartAction; }
         if (tableRowStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var cellItem in item.Children) {
            if (cellItem.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitTableRowDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnTableCellDataStart
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableCellDataStart(TableCellData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// OnTableCellDataEnd
      /// </summary>
      /// <param name="item">Посещаемые элемент</param>
      /// <returns>Действие</returns>
      protected virtual DocumentVisitorAction VisitTableCellDataEnd(TableCellData item) {
         return DocumentVisitorAction.Continue;
      }

      /// <summary>
      /// The blocks of a cell are dispatched through Accept, so a nested container in a cell
      /// recurses through its own overload and its Stop still ends the entire walk.
      /// </summary>
      public DocumentVisitorAction Visit(TableCellData item) {
         DocumentVisitorAction tableCellStartAction = VisitTableCellDataStart(item);
         if (tableCellStartAction == DocumentVisitorAction.Stop) { return tableCellStartAction; }
         if (tableCellStartAction == DocumentVisitorAction.SkipThisNode) { return DocumentVisitorAction.Continue; }

         foreach (var block in item.Children) {
            if (block.Accept(this) == DocumentVisitorAction.Stop) { return DocumentVisitorAction.Stop; }
         }

         VisitTableCellDataEnd(item);

         return DocumentVisitorAction.Continue;
      }

      #endregion
   }
}
