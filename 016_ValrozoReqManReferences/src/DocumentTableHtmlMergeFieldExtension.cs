/*
 * Adds rows to an HTML requirement listing for each document reference linked to the current
 * assessment item. Every call filters all document report items by whether their requirement
 * references contain the item's id. It then writes a three-cell row straight into the parent: an
 * icon, then the type, bibliography and file link, then the description.
 */
using System.Diagnostics.Contracts;
using System.Linq;
using System.Xml.Linq;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.References
{
    public class DocumentTableHtmlMergeFieldExtension : IHtmlMergeFieldExtension
    {
        private readonly string fieldName;

        public DocumentTableHtmlMergeFieldExtension(string fieldName)
        {
            Contract.Requires(!string.IsNullOrEmpty(fieldName));

            this.fieldName = fieldName;
        }

        public string FieldName
        {
            get { return fieldName; }
        }

        /// <summary>
        /// Any currentItem that is not an AssessmentItem, including null, returns before the data
        /// service is queried.
        /// </summary>
        public void Extend(object currentItem, XElement parent, ReportDataService reportDataService,
                           StaticText staticText)
        {
            Contract.Requires(parent != null);
            Contract.Requires(reportDataService != null);
            Contract.Requires(staticText != null);

            var assessmentItem = currentItem as AssessmentItem;

            if (assessmentItem == null) return;

            // The filter runs over the full item list on every call. For example, an item with id
            // 7 gets one row for each document whose RequirementRefs contain 7, and no rows if
            // none do.
            var documentReferencesForCurrentRequirement = reportDataService.GetDocumentReportItems().
                                                                            Where(x =>
                                                                                  x.RequirementRefs.Contains(
                                                                                      assessmentItem.Id));

            foreach (var linkedReference in documentReferencesForCurrentRequirement)
            {
                // If a helper yields null, the XElement constructor skips that content, so the
                // cell holds only the parts that have values.
                var type = HtmlReporterHelper.WrapInParagraphIfNotNullOrEmpty(linkedReference.ReferenceType, "header");
                var bibliography =
                    HtmlReporterHelper.WrapInParagraphIfNotNullOrEmpty(linkedReference.GetBibliography(), null);
                var file = HtmlReporterHelper.ProcessIfNotNullOrEmpty
                    (linkedReference.GetHtmlUri(),
                        uri => new XElement("a", new XAttribute("href", uri), linkedReference.GetFileNameOrUrl()));
                var description =
                    HtmlReporterHelper.WrapInParagraphIfNotNullOrEmpty(linkedReference.Description, null);

                var row = new XElement("tr");
                // The src keeps the literal $ResourcesFolder$ token, and the alt attribute comes
                // from the DocumentName caption.
                row.Add(new XElement("td",
                                     new XAttribute("class", "col1"),
                                     new XElement("img",
                                                  new XAttribute("src", "$ResourcesFolder$/link.png"),
                                                  HtmlReporterHelper.WrapInAttributeIfNotNullOrEmpty(staticText.TryGetValue("DocumentName"), "alt"))));
                row.Add(new XElement("td", new XAttribute("class", "col2"),
                                     type, bibliography, file));
                row.Add(new XElement("td", new XAttribute("class", "col3"),
                                     description));

                // Rows go straight into parent with no table wrapper, so they join whatever table
                // or body element the caller passes in.
                parent.Add(row);
            }
        }
    }
}
