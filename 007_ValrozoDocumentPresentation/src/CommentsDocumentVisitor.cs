/*
 * Builds a WPF FlowDocument from a document model tree by acting as its visitor. Each Start
 * override creates a WPF element and records it in one of the "current" fields, and End overrides
 * clear those fields. AddBlockToContainer and AddInlineToContainer then place new content into the
 * innermost open list item, citation or table cell, else into the section or the document. A
 * public CreateFlowDocument overload starts each build with a fresh document that carries the
 * style dictionary, which SetStyle searches by name. Footnote references and comment hyperlinks
 * get tooltips, and nested lists are tracked on a stack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Valrozo.Document.Presentation
{
    public class CommentsDocumentVisitor : Valrozo.Document.Model.DocumentVisitor
    {
        /// <summary>
        /// List that receives new ListItems; when a nested list ends it is set back to the list
        /// below it on startedLists.
        /// </summary>
        private List currentList;
        private ListItem currentListItem;
        /// <summary>
        /// Target for inlines, set by paragraphs, bridgeheads and info titles; no override clears
        /// it when a paragraph ends, so later inlines go into the most recently created paragraph.
        /// </summary>
        private Paragraph currentParagraph;
        private Section currentSection;
        /// <summary>
        /// Section of the citation block that is open, or null when none is open.
        /// </summary>
        private Section currentSpecialContainer;
        private Table currentTable;
        private TableCell currentTableCell;
        /// <summary>
        /// Row group that receives rows; CreateTableRow needs it to be set.
        /// </summary>
        private TableRowGroup currentTablegroup;
        private TableRow currentTableRow;
        private FlowDocument flowDocument;
        private ICommand hyperlinkClickCommand;
        /// <summary>
        /// Maps an image source string to the raw bytes that CreateImage decodes.
        /// </summary>
        private Func<string, byte[]> provideImageDataCallback;
        /// <summary>
        /// Stack of open lists, innermost on top, created on first use by AddListToStartedLists.
        /// </summary>
        private Stack<List> startedLists;

        /// <summary>
        /// Both arguments are required and null throws ArgumentNullException; the two captions get
        /// default English texts that callers may replace through the properties.
        /// </summary>
        public CommentsDocumentVisitor(ICommand hyperlinkClickCommand, Func<string, byte[]> provideImageDataCallback)
        {
            if (hyperlinkClickCommand == null)
            {
                throw new ArgumentNullException("hyperlinkClickCommand", "hyperlinkClickCommand is null.");
            }

            if (provideImageDataCallback == null)
            {
                throw new ArgumentNullException("provideImageDataCallback", "provideImageDataCallback is null.");
            }

            this.provideImageDataCallback = provideImageDataCallback;
            this.hyperlinkClickCommand = hyperlinkClickCommand;
            this.FootnoteCaptionText = "Footnote";
            this.HyperLinkTooltipCaption = "Click to show:";
        }

        /// <summary>
        /// Prefix of the bold header in footnote tooltips, for example "Footnote 3"; null or empty
        /// gives "[3]" instead.
        /// </summary>
        public string FootnoteCaptionText { get; set; }

        /// <summary>
        /// Bold header shown above the target descriptions in comment link tooltips; null or empty
        /// leaves the header out.
        /// </summary>
        public string HyperLinkTooltipCaption { get; set; }

        /// <summary>
        /// When false, footnote content is not rendered at all and can only be read through the
        /// tooltip of its reference.
        /// </summary>
        public bool ShowFootnotesAtEndOfSection { get; set; }

        /// <summary>
        /// Makes a new FlowDocument, lets the model dispatch to the overrides below, and returns
        /// the document that they filled.
        /// </summary>
        public FlowDocument CreateFlowDocument(Valrozo.Document.Model.DocumentData document)
        {
            this.CreateFlowDocument();

            document.Accept(this);

            return this.flowDocument;
        }

        /// <summary>
        /// Same as the document overload, but builds from a single section.
        /// </summary>
        public FlowDocument CreateFlowDocument(Valrozo.Document.Model.SectionData section)
        {
            this.CreateFlowDocument();

            section.Accept(this);

            return this.flowDocument;
        }

        /// <summary>
        /// The bridgehead paragraph becomes the current paragraph, so inlines that follow are
        /// appended to it.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitBridgeheadData(Valrozo.Document.Model.BridgeheadData item)
        {
            Paragraph para = new Paragraph(new Run(item.Text));
            this.AddBlockToContainer(para, "Bridgehead");
            this.currentParagraph = para;

            return base.VisitBridgeheadData(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitCitateBlockDataEnd(Valrozo.Document.Model.CitateBlockData item)
        {
            // Closing a citation block sends later blocks back to the innermost open list item or
            // table cell, else to the section or document.
            this.currentSpecialContainer = null;

            return base.VisitCitateBlockDataEnd(item);
        }

        /// <summary>
        /// Blocks added while a citation is open go into this section, unless a list item or table
        /// cell opens inside it.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitCitateBlockDataStart(Valrozo.Document.Model.CitateBlockData item)
        {
            Section section = new Section();
            this.AddBlockToContainer(section, GetCitationStyle(item));
            this.currentSpecialContainer = section;

            return base.VisitCitateBlockDataStart(item);
        }

        /// <summary>
        /// Always returns SkipThisNode, so the base class does not visit the paragraphs again. When
        /// the flag is set, each paragraph is added as plain text, and only the first one is
        /// prefixed with the number: number "2" and first text "See above" give "2 See above".
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitFootnoteContentDataStart(Valrozo.Document.Model.FootnoteContentData item)
        {
            if (this.ShowFootnotesAtEndOfSection)
            {
                Valrozo.Document.Model.ParaData firstPara = item.FirstOrDefault<Valrozo.Document.Model.ParaData>();
                foreach (Valrozo.Document.Model.ParaData para in item)
                {
                    string text = (para == firstPara) ? string.Format("{0} {1}", item.Number, para.Text) : para.Text;
                    Paragraph paragraph = new Paragraph(new Run(text));
                    this.AddBlockToContainer(paragraph, "FootnoteContent");
                }
            }

            return Valrozo.Document.Model.DocumentVisitorAction.SkipThisNode;
        }

        /// <summary>
        /// Adds the reference text as a run and, when a matching footnote is found, attaches a
        /// tooltip: a bold header, a blank line, then each footnote paragraph separated by blank
        /// lines (two LineBreaks each).
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitFootnoteReferenceData(Valrozo.Document.Model.FootnoteReferenceData footnoteReference)
        {
            Run inline = new Run(footnoteReference.Text);

            Valrozo.Document.Model.FootnoteContentData footnoteContent = FindFootnoteReferenceTarget(footnoteReference);
            if (footnoteContent != null)
            {
                TextBlock tooltipContent = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(3) };
                tooltipContent.Inlines.Add(new Run(string.IsNullOrEmpty(this.FootnoteCaptionText) ? string.Format("[{0}]", footnoteReference.Text) : string.Format("{0} {1}", this.FootnoteCaptionText, footnoteReference.Text)) { FontWeight = FontWeights.Bold });
                tooltipContent.Inlines.Add(new LineBreak());
                tooltipContent.Inlines.Add(new LineBreak());
                // Expects at least one paragraph, because Last throws on an empty sequence;
                // lastPara is used so that no blank line follows the final paragraph.
                Valrozo.Document.Model.ParaData lastPara = footnoteContent.Children.Last<Valrozo.Document.Model.ParaData>();
                foreach (Valrozo.Document.Model.ParaData para in footnoteContent.Children)
                {
                    tooltipContent.Inlines.Add(new Run(para.Text));
                    if (para != lastPara)
                    {
                        tooltipContent.Inlines.Add(new LineBreak());
                        tooltipContent.Inlines.Add(new LineBreak());
                    }
                }
                ToolTip tooltip = new ToolTip { Content = tooltipContent };
                inline.ToolTip = tooltip;
            }

            // The run is attached to the document before the tooltip style is looked up, because
            // TryFindResource searches upward through the logical tree and the style dictionary
            // sits on the FlowDocument.
            this.AddInlineToContainer(inline, "FootnoteReference");

            // Assigns the style only if a tooltip was created; a missing resource gives a null
            // Style.
            if (inline.ToolTip != null)
            {
                (inline.ToolTip as ToolTip).Style = inline.TryFindResource("FootnoteTooltip") as System.Windows.Style;
            }

            return base.VisitFootnoteReferenceData(footnoteReference);
        }

        /// <summary>
        /// Roles other than "CommentLink" render only the text as a plain run. Comment links join
        /// their targets with "|" into the command parameter and their descriptions with newlines
        /// into the tooltip, so targets A and B give "A|B". SkipThisNode keeps the target children
        /// from being visited separately.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitHyperlinkDataStart(Valrozo.Document.Model.HyperlinkData item)
        {
            Run inline = new Run(item.Text);
            if (item.Role != "CommentLink")
            {
                this.AddInlineToContainer(inline);
            }
            else
            {
                Hyperlink link = new Hyperlink(inline);
                // A comment link without targets becomes a Hyperlink with no command and no
                // tooltip.
                if (item.HasChildren)
                {
                    StringBuilder targets = new StringBuilder();
                    StringBuilder descriptions = new StringBuilder();
                    Valrozo.Document.Model.HyperlinkTargetData[] data = item.Children.ToArray<Valrozo.Document.Model.HyperlinkTargetData>();
                    for (int i = 0; i < data.Length; i++)
                    {
                        targets.AppendFormat("{0}{1}", data[i].Target, (i < (data.Length - 1)) ? "|" : string.Empty);
                        descriptions.AppendFormat("{0}{1}", data[i].Description, (i < (data.Length - 1)) ? "\n" : string.Empty);
                    }
                    link.Command = this.hyperlinkClickCommand;
                    link.CommandParameter = targets.ToString();
                    link.ToolTip = CreateSimpleTooltip(descriptions.ToString(), this.HyperLinkTooltipCaption);
                }
                this.AddInlineToContainer(link);
                // The lookup runs after AddInlineToContainer for the same reason as for footnote
                // tooltips.
                if (link.ToolTip != null)
                {
                    (link.ToolTip as ToolTip).Style = link.TryFindResource("FootnoteTooltip") as System.Windows.Style;
                }
            }
            return Valrozo.Document.Model.DocumentVisitorAction.SkipThisNode;
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitImageData(Valrozo.Document.Model.ImageData item)
        {
            this.CreateImage(item.Source);

            return base.VisitImageData(item);
        }

        /// <summary>
        /// Writes the number and title as one styled paragraph, for example "1.2" and "Intro" give
        /// "1.2 Intro", and makes it the current paragraph.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitInfoData(Valrozo.Document.Model.InfoData item)
        {
            Run inline = new Run(GetSectionTitle(item));
            Paragraph para = new Paragraph(inline);
            this.AddBlockToContainer(para, "CommentTitle");
            this.currentParagraph = para;

            return base.VisitInfoData(item);
        }

        /// <summary>
        /// Pops the list and returns the current list and list item to the enclosing list, if any.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitListDataEnd(Valrozo.Document.Model.ListData item)
        {
            this.RemoveCurrentListFromStartedLists();

            return base.VisitListDataEnd(item);
        }

        /// <summary>
        /// The list is added to its container before currentList changes, so a nested list still
        /// goes into the outer list's current item.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitListDataStart(Valrozo.Document.Model.ListData item)
        {
            List list = new List { MarkerStyle = GetMarkerStyle(item), StartIndex = GetListStartIndex(item) };
            this.AddListToStartedLists(list);
            this.AddBlockToContainer(list);
            this.currentList = list;

            return base.VisitListDataStart(item);
        }

        /// <summary>
        /// Needs currentList to be set. currentListItem is not cleared when an item ends; the next
        /// item replaces it.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitListItemDataStart(Valrozo.Document.Model.ListItemData item)
        {
            ListItem listItem = new ListItem();
            this.currentList.ListItems.Add(listItem);
            this.currentListItem = listItem;

            return base.VisitListItemDataStart(item);
        }

        /// <summary>
        /// The paragraph's role is used directly as the style resource name.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitParaDataStart(Valrozo.Document.Model.ParaData item)
        {
            Paragraph para = new Paragraph();
            this.AddBlockToContainer(para, item.Role);
            this.currentParagraph = para;

            return base.VisitParaDataStart(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitRunData(Valrozo.Document.Model.RunData item)
        {
            Run inline = new Run(item.Text);
            this.AddInlineToContainer(inline);

            return base.VisitRunData(item);
        }

        /// <summary>
        /// Sections always go straight into the document's top-level blocks, never into a list,
        /// citation or cell, and each new section replaces currentSection.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitSectionDataStart(Valrozo.Document.Model.SectionData item)
        {
            Section section = new Section();
            this.flowDocument.Blocks.Add(section);
            this.currentSection = section;

            return base.VisitSectionDataStart(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableBodyRowGroupDataEnd(Valrozo.Document.Model.TableBodyRowGroupData item)
        {
            this.currentTablegroup = null;

            return base.VisitTableBodyRowGroupDataEnd(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableBodyRowGroupDataStart(Valrozo.Document.Model.TableBodyRowGroupData item)
        {
            this.CreateRowGroup(item.Role);

            return base.VisitTableBodyRowGroupDataStart(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableCellDataEnd(Valrozo.Document.Model.TableCellData item)
        {
            this.currentTableCell = null;

            return base.VisitTableCellDataEnd(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableCellDataStart(Valrozo.Document.Model.TableCellData item)
        {
            this.currentTableCell = this.CreateTableCell(item.Role);

            return base.VisitTableCellDataStart(item);
        }

        /// <summary>
        /// Turns the width text into a column width: null or empty gives 1*, "auto" (any case)
        /// gives Auto, "3*" gives 3*, and "*" fails to parse and gives 1*. "120px" or "120" gives
        /// 120 pixels, and any other text that does not parse falls back to 1*.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableColumnDefinitionData(Valrozo.Document.Model.TableColumnDefinitionData item)
        {
            GridLength length;
            if (string.IsNullOrEmpty(item.Width))
            {
                length = new GridLength(1, GridUnitType.Star);
            }
            else if (item.Width.ToLower() == "auto")
            {
                length = new GridLength(1, GridUnitType.Auto);
            }
            else if (item.Width.EndsWith("*"))
            {
                int stars;
                bool parsedStar = int.TryParse(item.Width.Substring(0, item.Width.Length - 1), out stars);
                length = new GridLength(parsedStar ? stars : 1, GridUnitType.Star);
            }
            else
            {
                string width = (item.Width.ToLower().EndsWith("px")) ? item.Width.Substring(0, item.Width.Length - 2) : item.Width;
                int pixels;
                bool parsed = int.TryParse(width, out pixels);
                length = parsed ? new GridLength(pixels, GridUnitType.Pixel) : new GridLength(1, GridUnitType.Star);
            }
            // Needs a table to be open, since the column is added to currentTable.
            this.currentTable.Columns.Add(new TableColumn { Width = length });

            return base.VisitTableColumnDefinitionData(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableDataEnd(Valrozo.Document.Model.TableData item)
        {
            this.currentTable = null;

            return base.VisitTableDataEnd(item);
        }

        /// <summary>
        /// When the table declares no column definitions, it gets as many columns as its widest row
        /// has cells: rows of 2 and 3 cells give 3 columns. Max throws if the table has no rows at
        /// all.
        /// </summary>
        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableDataStart(Valrozo.Document.Model.TableData item)
        {
            this.CreateTable(item.Role);
            if (!item.ChildrenByType<Valrozo.Document.Model.TableColumnDefinitionData>().Any<Valrozo.Document.Model.TableColumnDefinitionData>())
            {
                int columnCount = item.DescendantsByType<Valrozo.Document.Model.TableRowData>().Max<Valrozo.Document.Model.TableRowData>(row => row.Children.Count<Valrozo.Document.Model.TableCellData>());
                for (int index = 0; index < columnCount; index++)
                {
                    this.currentTable.Columns.Add(new TableColumn());
                }
            }

            return base.VisitTableDataStart(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableFooterRowGroupDataEnd(Valrozo.Document.Model.TableFooterRowGroupData item)
        {
            this.currentTablegroup = null;

            return base.VisitTableFooterRowGroupDataEnd(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableFooterRowGroupDataStart(Valrozo.Document.Model.TableFooterRowGroupData item)
        {
            this.CreateRowGroup(item.Role);

            return base.VisitTableFooterRowGroupDataStart(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableHeaderRowGroupDataEnd(Valrozo.Document.Model.TableHeaderRowGroupData item)
        {
            this.currentTablegroup = null;

            return base.VisitTableHeaderRowGroupDataEnd(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableHeaderRowGroupDataStart(Valrozo.Document.Model.TableHeaderRowGroupData item)
        {
            this.CreateRowGroup(item.Role);

            return base.VisitTableHeaderRowGroupDataStart(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableRowDataEnd(Valrozo.Document.Model.TableRowData item)
        {
            this.currentTableRow = null;

            return base.VisitTableRowDataEnd(item);
        }

        protected override Valrozo.Document.Model.DocumentVisitorAction VisitTableRowDataStart(Valrozo.Document.Model.TableRowData item)
        {
            this.CreateTableRow(item.Role);

            return base.VisitTableRowDataStart(item);
        }

        /// <summary>
        /// Splits the body into lines with ReadLine and separates them with blank lines, so "a\nb"
        /// gives a, LineBreak, LineBreak, b. The header, when given, is bold and followed by a
        /// blank line.
        /// </summary>
        private static ToolTip CreateSimpleTooltip(string body, string header = null)
        {
            TextBlock toolTipContent = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(3) };
            if (!string.IsNullOrEmpty(header))
            {
                toolTipContent.Inlines.Add(new Run(header) { FontWeight = FontWeights.Bold });
                toolTipContent.Inlines.Add(new LineBreak());
                toolTipContent.Inlines.Add(new LineBreak());
            }
            using (StringReader reader = new StringReader(body))
            {
                string text = reader.ReadLine();
                while (text != null)
                {
                    toolTipContent.Inlines.Add(new Run(text));
                    text = reader.ReadLine();
                    if (text != null)
                    {
                        toolTipContent.Inlines.Add(new LineBreak());
                        toolTipContent.Inlines.Add(new LineBreak());
                    }
                }
                return new ToolTip { Content = toolTipContent };
            }
        }

        /// <summary>
        /// Returns null when the reference text is null or empty. Otherwise it searches each
        /// ancestor section, in the order AnchestorsByType yields them, and returns the first
        /// footnote content whose Number equals the reference text, for example reference "3"
        /// matches footnote number "3".
        /// </summary>
        private static Valrozo.Document.Model.FootnoteContentData FindFootnoteReferenceTarget(Valrozo.Document.Model.FootnoteReferenceData reference)
        {
            if (!string.IsNullOrEmpty(reference.Text))
            {
                IEnumerable<Valrozo.Document.Model.SectionData> containingSections = reference.AnchestorsByType<Valrozo.Document.Model.SectionData>();
                foreach (Valrozo.Document.Model.SectionData containingSection in containingSections)
                {
                    IEnumerable<Valrozo.Document.Model.FootnoteContentData> footnoteContents = containingSection.DescendantsByType<Valrozo.Document.Model.FootnoteContentData>();
                    foreach (Valrozo.Document.Model.FootnoteContentData footnoteContent in footnoteContents)
                    {
                        if (footnoteContent.Number == reference.Text)
                        {
                            return footnoteContent;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A citation with no role is styled with "Citation".
        /// </summary>
        private static string GetCitationStyle(Valrozo.Document.Model.CitateBlockData item)
        {
            if (string.IsNullOrEmpty(item.Role))
            {
                return "Citation";
            }
            return item.Role;
        }

        /// <summary>
        /// A list begins at its first item's number when that number is positive, for example 5
        /// gives 5, 6, …; otherwise, and for an empty list, it begins at 1.
        /// </summary>
        private static int GetListStartIndex(Valrozo.Document.Model.ListData list)
        {
            Valrozo.Document.Model.ListItemData child = list.Children.FirstOrDefault<Valrozo.Document.Model.ListItemData>();
            if ((child != null) && (child.Number > 0))
            {
                return child.Number;
            }
            return 1;
        }

        /// <summary>
        /// Maps each model list type to a WPF marker style; any other value throws
        /// ArgumentException.
        /// </summary>
        private static TextMarkerStyle GetMarkerStyle(Valrozo.Document.Model.ListData item)
        {
            switch (item.ListType)
            {
                case Valrozo.Document.Model.ListType.Bullet:
                    return TextMarkerStyle.Disc;

                case Valrozo.Document.Model.ListType.Numeral:
                    return TextMarkerStyle.Decimal;

                case Valrozo.Document.Model.ListType.UpperAlpha:
                    return TextMarkerStyle.UpperLatin;

                case Valrozo.Document.Model.ListType.LowerAlpha:
                    return TextMarkerStyle.LowerLatin;

                case Valrozo.Document.Model.ListType.UpperRoman:
                    return TextMarkerStyle.UpperRoman;

                case Valrozo.Document.Model.ListType.LowerRoman:
                    return TextMarkerStyle.LowerRoman;
            }
            throw new ArgumentException("Invalid value for listType");
        }

        private static string GetSectionTitle(Valrozo.Document.Model.InfoData item)
        {
            // The space is added only when a number exists, so a title without a number is not
            // given a leading space.
            return string.Format("{0}{1}{2}", item.Number, (string.IsNullOrEmpty(item.Number) ? string.Empty : " "), item.Title);
        }

        /// <summary>
        /// A null or empty name leaves the style unchanged. A name that is not found sets Style to
        /// null, since TryFindResource returns null; the lookup only reaches the document's
        /// dictionary once the element is attached.
        /// </summary>
        private static void SetStyle(FrameworkContentElement element, string styleName)
        {
            if (!string.IsNullOrEmpty(styleName))
            {
                element.Style = (System.Windows.Style)element.TryFindResource(styleName);
            }
        }

        private void AddBlockToContainer(Block block)
        {
            this.AddBlockToContainer(block, null);
        }

        /// <summary>
        /// Creates a document if none exists yet, so a block can always be placed.
        /// </summary>
        private void AddBlockToContainer(Block block, string styleName)
        {
            if (this.flowDocument == null)
            {
                this.CreateFlowDocument();
            }

            // The innermost open list item, citation or table cell receives the block; otherwise
            // the section, then the document.
            FrameworkContentElement innermost = this.InnermostOpenContainer();
            // The innermost open container wins; it is tested first against the list item, then
            // the citation, then the table cell.
            if (innermost != null && innermost == this.currentListItem)
            {
                this.currentListItem.Blocks.Add(block);
            }
            else if (innermost != null && innermost == this.currentSpecialContainer)
            {
                this.currentSpecialContainer.Blocks.Add(block);
            }
            else if (innermost != null && innermost == this.currentTableCell)
            {
                this.currentTableCell.Blocks.Add(block);
            }
            else if (this.currentSection != null)
            {
                this.currentSection.Blocks.Add(block);
            }
            else
            {
                this.flowDocument.Blocks.Add(block);
            }
            // The style is set after the block is attached so that the resource lookup can reach
            // the document.
            SetStyle(block, styleName);
        }

        /// <summary>
        /// Checks the list item, the citation and the table cell in that order. A later candidate
        /// replaces the current pick only if it lies inside it in the logical tree, so a citation
        /// opened inside a list item wins over the item. If two candidates are not nested in each
        /// other, the one checked first is kept.
        /// </summary>
        private FrameworkContentElement InnermostOpenContainer()
        {
            FrameworkContentElement innermost = null;
            foreach (FrameworkContentElement candidate in new FrameworkContentElement[] { this.currentListItem, this.currentSpecialContainer, this.currentTableCell })
            {
                if (candidate != null && (innermost == null || IsInside(candidate, innermost)))
                {
                    innermost = candidate;
                }
            }
            return innermost;
        }

        /// <summary>
        /// Walks up from the element's parent through the logical tree; the element itself is not
        /// counted, so an element is never reported as inside itself.
        /// </summary>
        private static bool IsInside(FrameworkContentElement element, FrameworkContentElement container)
        {
            for (DependencyObject parent = element.Parent; parent != null; parent = LogicalTreeHelper.GetParent(parent))
            {
                if (parent == container)
                {
                    return true;
                }
            }
            return false;
        }

        private void AddInlineToContainer(Inline inline)
        {
            this.AddInlineToContainer(inline, null);
        }

        /// <summary>
        /// If no paragraph is open yet, one is created and placed in the innermost container before
        /// the inline is added.
        /// </summary>
        private void AddInlineToContainer(Inline inline, string styleName)
        {
            if (this.currentParagraph == null)
            {
                this.currentParagraph = new Paragraph();
                this.AddBlockToContainer(this.currentParagraph);
            }

            this.currentParagraph.Inlines.Add(inline);
            SetStyle(inline, styleName);
        }

        private void AddListToStartedLists(List list)
        {
            if (this.startedLists == null)
            {
                this.startedLists = new Stack<List>();
            }
            this.startedLists.Push(list);
        }

        /// <summary>
        /// Loads the style dictionary from the assembly's component resources; every style name
        /// passed to SetStyle is resolved against it.
        /// </summary>
        private void CreateFlowDocument()
        {
            this.flowDocument = new FlowDocument();
            this.flowDocument.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary
            {
                Source = new Uri("/Valrozo.Document.Presentation;component/CommentsDocumentToFlowDocument/DocumentStyles.xaml", System.UriKind.RelativeOrAbsolute)
            });
        }

        /// <summary>
        /// Does nothing when the source is null or empty. OnLoad caching decodes the whole image
        /// while the stream is open, so the stream can be disposed before the image is shown.
        /// </summary>
        private void CreateImage(string source)
        {
            if ((this.provideImageDataCallback != null) && !string.IsNullOrEmpty(source))
            {
                Image image = new Image();
                byte[] data = this.provideImageDataCallback(source);
                using (MemoryStream stream = new MemoryStream(data))
                {
                    image.Source = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
                this.AddBlockToContainer(new BlockUIContainer(image));
            }
        }

        /// <summary>
        /// Needs currentTable; the new group becomes the target for rows.
        /// </summary>
        private TableRowGroup CreateRowGroup(string styleName)
        {
            this.currentTablegroup = new TableRowGroup();
            this.currentTable.RowGroups.Add(this.currentTablegroup);
            return this.currentTablegroup;
        }

        /// <summary>
        /// The table is always styled with "Table" and becomes currentTable, which column and row
        /// group creation rely on.
        /// </summary>
        private Table CreateTable(string role)
        {
            this.currentTable = new Table();
            this.AddBlockToContainer(this.currentTable, "Table");
            return this.currentTable;
        }

        /// <summary>
        /// Needs currentTableRow to be set by a row start.
        /// </summary>
        private TableCell CreateTableCell(string styleName)
        {
            this.currentTableCell = new TableCell();
            this.currentTableRow.Cells.Add(this.currentTableCell);
            return this.currentTableCell;
        }

        /// <summary>
        /// Needs currentTablegroup; rows outside a header, body or footer group have nowhere to go.
        /// </summary>
        private TableRow CreateTableRow(string styleName)
        {
            this.currentTableRow = new TableRow();
            this.currentTablegroup.Rows.Add(this.currentTableRow);
            return this.currentTableRow;
        }

        private void RemoveCurrentListFromStartedLists()
        {
            // Blocks after a nested list go back to the outer list's last item.
            this.startedLists.Pop();
            // If no list remains open, both the current list and the current list item become
            // null.
            this.currentList = (this.startedLists.Count > 0) ? this.startedLists.Peek() : null;
            this.currentListItem = (this.currentList != null) ? this.currentList.ListItems.LastListItem : null;
        }
    }
}
