/*
 * Builds the full assessment table as XHTML under a parent element. The table has a header row,
 * then one body row per assessment item with number, requirement, optional motivation comment and
 * verdict cells. Report options from the data service decide whether the comment column exists and
 * whether requirement content is shown. Requirement cells are filled through
 * AssessmentMergeFieldHelper's driver: titles become paragraphs and content is converted from XAML
 * to XHTML. Extensions may add extra markup per item, which is placed in a nested table in a
 * second row.
 */
namespace Valrozo.ReqMan.Reporting
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Xml.Linq;

    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Model;

    public class AssessmentFullHtmlMergeField : IHtmlMergeField
    {
        #region private field

        private readonly string fieldName;
        /// <summary>
        /// One converter, created in the constructor, is reused for every item's content.
        /// </summary>
        private readonly XamlDocumentToXhtmlConvertor xhtmlConvertor;

        #endregion

        #region constructor

        public AssessmentFullHtmlMergeField(string fieldName)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(fieldName), "fieldName is null or empty.");

            this.fieldName = fieldName;
            this.xhtmlConvertor = new XamlDocumentToXhtmlConvertor();
        }

        #endregion

        #region properties

        public string FieldName
        {
            get { return fieldName; }
        }

        #endregion

        #region public method

        /// <summary>
        /// The extensions are enumerated once per item, so each extension is called in order for
        /// every item.
        /// </summary>
        public void Merge(XElement parent, ReportDataService reportDataService, StaticText staticText, IEnumerable<IHtmlMergeFieldExtension> extensions)
        {
            Contract.Requires(parent != null, "parent is null.");
            Contract.Requires(reportDataService != null, "reportDataService is null.");
            Contract.Requires(staticText != null, "staticText is null.");

            ReportOptions reportOptions = reportDataService.GetReportOptions();
            IEnumerable<AssessmentItem> assessmentItems = reportDataService.GetAssessmentItems();

            // The header mirrors the body columns. The comment header appears only when motivation
            // text is included, and then the requirement header takes the class
            // requirementandcomment. XElement skips a null child, so the header has three or four
            // cells.
            XElement headerRow = new XElement("tr",
                    new XElement(
                            "th",
                            new XAttribute("class", "number"),
                            staticText.TryGetValue("ChecklistNumberCaption")),
                    new XElement(
                            "th",
                                new XAttribute("class", reportOptions.IncludeMotivationText ? "requirementandcomment" : "requirement"),
                                staticText.TryGetValue("ChecklistRequirementCaption")),
                                reportOptions.IncludeMotivationText ? new XElement(
                            "th",
                                new XAttribute("class", "comment"),
                                staticText.TryGetValue("ChecklistMotivationCaption")) : null,
                    new XElement(
                            "th",
                            new XAttribute("class", "verdict"),
                            staticText.TryGetValue("ChecklistVerdictCaption")));

            XElement tableHead = new XElement("thead", headerRow);
            List<XElement> tableBodyRows = new List<XElement>();

            foreach (var item in assessmentItems)
            {
                XElement firstColumn = new XElement(
                                        "td",
                                        new XAttribute("class", "number"),
                                        new XElement("p", item.Number));

                // For title-only items with motivation text, this cell gets colspan 2 and the
                // comment cell is left out. Every row then stays as wide as the header.
                XElement secondColumn = new XElement(
                                        "td",
                                        new XAttribute("class", reportOptions.IncludeMotivationText ? "requirementandcomment" : "requirement"),
                                        reportOptions.IncludeMotivationText && AssessmentMergeFieldHelper.MustMergeRequirementAndCommentColumns(item) ? new XAttribute("colspan", 2) : null,
                                        CreateRequirementContent(item, item.Type, reportOptions.IncludeRequirementText));

                XElement thirdColumn =
                    reportOptions.IncludeMotivationText && !AssessmentMergeFieldHelper.MustMergeRequirementAndCommentColumns(item)
                        ? new XElement("td", new XAttribute("class", "comment"), HtmlReporterHelper.MultiLineTextToHtml(item.Remarks))
                        : null;

                // The cell class is the lowercased verdict code followed by "verdict", so a code
                // "OK" gives "okverdict". An empty custom span comes before the generated verdict
                // text.
                XElement fourthColumn =
                    new XElement("td", new XAttribute("class", string.Format("{0}verdict", item.VerdictCode.ToLower())),
                        new XElement("p",
                            new XElement("span", new XAttribute("class", "custom"), string.Empty),
                            new XElement("span", new XAttribute("class", "generated"), item.VerdictText)));

                // The row class is the lowercased type name, so SectionAsTitle becomes
                // sectionastitle. Null cells such as a missing comment cell are skipped.
                XElement rowA = new XElement("tr", new XAttribute("class", item.Type.ToString().ToLower()), firstColumn, secondColumn, thirdColumn, fourthColumn);

                tableBodyRows.Add(rowA);

                // Scratch container that collects whatever the extensions add. Only its child
                // elements are copied into the table.
                XElement customHtmlContainer = new XElement("dummy");

                foreach (var extension in extensions)
                {
                    extension.Extend(item, customHtmlContainer, reportDataService, staticText);
                }

                // When extensions added anything, the number and verdict cells span two rows. The
                // extra row then holds a single cell with colspan 2 that sits between them and
                // wraps the added rows in an inner table.
                if (customHtmlContainer.Elements().Count() > 0)
                {
                    firstColumn.Add(new XAttribute("rowspan", 2));
                    fourthColumn.Add(new XAttribute("rowspan", 2));

                    tableBodyRows.Add(new XElement(
                        "tr",
                        new XElement(
                            "td",
                            new XAttribute("colspan", 2),
                            new XElement(
                                "table",
                                new XAttribute("class", "assessmentinnertable"),
                                new XElement("tbody", customHtmlContainer.Elements())))));
                }
            }

            XElement tableBody = new XElement("tbody", tableBodyRows);
            // The table always receives the id assessmenttable, even when there are no items.
            XElement table = new XElement("table", new XAttribute("id", "assessmenttable"), tableHead, tableBody);

            parent.Add(table);
        }

        #endregion

        #region private method

        /// <summary>
        /// The class title is added only when makeStrong is true, so default-case titles become
        /// plain paragraphs.
        /// </summary>
        private static XElement CreateAssessmentTableRequirementTitle(string content, bool makeStrong)
        {
            return new XElement("p", content, makeStrong ? new XAttribute("class", "title") : null);
        }

        /// <summary>
        /// Yields the converted root's child elements rather than the root itself, so they sit
        /// directly in the cell. A null conversion yields nothing.
        /// </summary>
        private IEnumerable<XElement> CreateAssessmentTableRequirementContent(string content)
        {
            XElement output = xhtmlConvertor.Convert(content);

            if (output != null)
            {
                foreach (var element in output.Elements())
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Both callbacks append to one list in the order the driver calls them, so a title
        /// precedes its content. AddRange enumerates the iterator immediately, so conversion
        /// happens inside the callback.
        /// </summary>
        private List<XElement> CreateRequirementContent(AssessmentItem item, AssessmentItemType type, bool showRequirementContent)
        {
            List<XElement> result = new List<XElement>();

            Action<string, bool> aCreateTitle = (string content, bool makeStrong) =>
                {
                    result.Add(CreateAssessmentTableRequirementTitle(content, makeStrong));
                };

            Action<string> aCreateContent = (string content) =>
                {
                    result.AddRange(CreateAssessmentTableRequirementContent(content));
                };

            AssessmentMergeFieldHelper.CreateRequirementContentDriver(item, type, showRequirementContent, aCreateTitle, aCreateContent);

            return result;
        }

        #endregion
    }
}
