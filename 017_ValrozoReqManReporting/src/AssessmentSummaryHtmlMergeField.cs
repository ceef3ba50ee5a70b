using System.Diagnostics.Contracts;
using System.Xml.Linq;

namespace Valrozo.ReqMan.Reporting {
    /// <summary>
    /// A merge field for merging all current summary assessment items into a html view in a report.
    /// Usually called "ShortAssessmentResult".
    /// </summary>
    public class AssessmentSummaryHtmlMergeField : IHtmlMergeField {

        private readonly string fieldName;
        private readonly bool onlyLeafes;

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="fieldName">The field name. E.g. "AssessmentResult".</param>
        /// <param name="onlyLeafes">Only include leaf requirements.</param>
        public AssessmentSummaryHtmlMergeField(string fieldName, bool onlyLeafes) {
            // Field name is required because this class is registered under caller-chosen names
            // rather than a fixed one.
            Contract.Requires<System.ArgumentException>(!string.IsNullOrEmpty(fieldName), "fieldName is null or empty.");
            this.fieldName = fieldName;
            this.onlyLeafes = onlyLeafes;
        }

        /// <summary>
        /// The field name.
        /// </summary>
        public string FieldName {
            get { return this.fieldName; }
        }

        /// <summary>
        /// Merges the current merge field into the specified parent xml element.
        /// </summary>
        /// <param name="parent">The parent XML element.</param>
        /// <param name="reportDataService">The active report data service.</param>
        /// <param name="staticText">Provides static text for merge information</param>
        /// <param name="extensions">Collection of additional extension bricks to plug into each merge field</param>
        public void Merge(XElement parent, ReportDataService reportDataService, StaticText staticText, System.Collections.Generic.IEnumerable<IHtmlMergeFieldExtension> extensions) {
            Contract.Requires(parent != null, "parent is null.");
            Contract.Requires(reportDataService != null, "reportDataService is null.");
            Contract.Requires(staticText != null, "staticText is null.");

            // get assessment items
            System.Collections.Generic.IEnumerable<AssessmentItem> assessmentItems = reportDataService.GetAssessmentItems();

            // generate markup for header row
            XElement headerRow = new XElement("tr");
            // The overview is four number/verdict pairs wide, so the header repeats both captions
            // four times; this count must match the column count passed to the matrix helper
            // below.
            for (int i = 0; i < 4; i++) {
                headerRow.Add(new XElement("th", new XAttribute("class", "number"), staticText.TryGetValue("ChecklistNumberCaption")));
                headerRow.Add(new XElement("th", new XAttribute("class", "verdict"), staticText.TryGetValue("ChecklistVerdictCaption")));
            }
            XElement headerRows = new XElement("thead", headerRow);

            // generate markup for content rows
            XElement contentRows = new XElement("tbody");
            // The matrix has as many columns as requested here (4); slots with no item are null
            // and still get a blank number cell and verdict cell, so every row keeps eight cells.
            AssessmentItem[,] matrix = AssessmentMergeFieldHelper.CreateMatrixForShortAssessmentTable(assessmentItems, 4, this.onlyLeafes);
            var rows = matrix.GetLength(0);
            var cols = matrix.GetLength(1);
            for (int row = 0; row < rows; row++) {
                XElement contentRow = new XElement("tr");
                for (int col = 0; col < cols; col++) {
                    var currentItem = matrix[row, col];
                    // The empty "custom" span in each verdict cell leaves a place for user text
                    // next to the generated verdict.
                    contentRow.Add(new XElement("td", new XAttribute("class", "number"), new XElement("p", currentItem != null ? currentItem.Number : string.Empty)));
                    XElement verdictColumn;
                    if (currentItem != null) {
                        // The verdict code, lower-cased, becomes the CSS class prefix, e.g. code
                        // "P" gives class "pverdict"; a null code would throw here.
                        verdictColumn = new XElement("td", new XAttribute("class", string.Format("{0}verdict", currentItem.VerdictCode.ToLower())),
                            new XElement("p",
                                new XElement("span", new XAttribute("class", "custom"), string.Empty),
                                new XElement("span", new XAttribute("class", "generated"), currentItem.VerdictText)
                            ));
                    } else {
                        // Empty slots use class "Everdict" so the stylesheet can style padding
                        // cells apart from real verdicts.
                        verdictColumn = new XElement("td", new XAttribute("class", string.Format("{0}verdict", "E")),
                            new XElement("p",
                                new XElement("span", new XAttribute("class", "custom"), string.Empty),
                                new XElement("span", new XAttribute("class", "generated"), string.Empty)
                            ));
                    }
                    contentRow.Add(verdictColumn);
                }
                contentRows.Add(contentRow);
            }
            
            // add everything to the parent XML element
            XElement table = new XElement("table", new XAttribute("id", this.onlyLeafes ? "declarationofincorporationtable" : "shortassessmenttable"), headerRows, contentRows);
            parent.Add(table);
        }
    }
}
