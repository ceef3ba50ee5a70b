/*
 * Builds an HTML table that lists every document reference from the report data service and
 * appends it to the given parent element. A header row of five captions is looked up from the
 * static text. Then one body row per document item is added, with the same five column classes:
 * name, filename, description, type and requirement. The table is assembled in full in memory and
 * attached to the parent only as the last step.
 */
using Valrozo.ReqMan.Reporting;
using System;
using System.Diagnostics.Contracts;
using System.Xml.Linq;

namespace Valrozo.ReqMan.References
{
    public class DocumentTableHtmlMergeField : IHtmlMergeField
    {
        private readonly string fieldName;

        public DocumentTableHtmlMergeField(string fieldName)
        {
            // A null or empty field name fails this check, and the generic form names
            // ArgumentException as the failure type.
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(fieldName));

            this.fieldName = fieldName;
        }

        public string FieldName
        {
            get { return fieldName; }
        }

        /// <summary>
        /// The extensions argument is checked for null but is not read while the table is built.
        /// </summary>
        public void Merge(XElement parent, ReportDataService reportDataService, StaticText staticText,
                          System.Collections.Generic.IEnumerable<IHtmlMergeFieldExtension> extensions)
        {
            Contract.Requires(parent != null);
            Contract.Requires(reportDataService != null);
            Contract.Requires(staticText != null);
            Contract.Requires(extensions != null);

            // The class on each header cell matches the class of the body cell below it, so one
            // stylesheet rule can style a whole column.
            var documentHeader = new XElement("tr");
            documentHeader.Add(new XElement("th",
                                            new XAttribute("class", "name"),
                                            staticText.TryGetValue("DocumentName")));
            documentHeader.Add(new XElement("th",
                                            new XAttribute("class", "filename"),
                                            staticText.TryGetValue("DocumentFileName")));
            documentHeader.Add(new XElement("th",
                                            new XAttribute("class", "description"),
                                            staticText.TryGetValue("DocumentDescription")));
            documentHeader.Add(new XElement("th",
                                            new XAttribute("class", "type"),
                                            staticText.TryGetValue("DocumentCategory")));
            documentHeader.Add(new XElement("th",
                                            new XAttribute("class", "requirement"),
                                            staticText.TryGetValue("DocumentRequirement")));

            var tableHead = new XElement("thead", documentHeader);
            var tableBody = new XElement("tbody");

            // If the sequence is empty, the result is a table with the header row and an empty
            // tbody.
            var documentReportItems = reportDataService.GetDocumentReportItems();
            foreach (var documentReportItem in documentReportItems)
            {
                var row = new XElement("tr");
                row.Add(new XElement("td",
                                     new XAttribute("class", "name"),
                                     new XElement("p", documentReportItem.GetBibliography())
                                     ));
                // The link target comes from GetHtmlUri, and the visible text comes from
                // GetFileNameOrUrl, so a row can show a short file name while it links to a full
                // URI.
                row.Add(new XElement("td",
                                     new XAttribute("class", "filename"),
                                     new XElement("a",
                                                  new XAttribute("href", documentReportItem.GetHtmlUri()),
                                                  documentReportItem.GetFileNameOrUrl())
                                     ));
                // A null value becomes an empty string. LINQ to XML then writes an explicit
                // closing tag (<p></p>) instead of a self-closing <p />, which HTML parsers would
                // read as an unclosed tag.
                row.Add(new XElement("td",
                                     new XAttribute("class", "description"),
                                     new XElement("p", documentReportItem.Description ?? string.Empty)
                                     ));
                row.Add(new XElement("td",
                                     new XAttribute("class", "type"),
                                     new XElement("p", documentReportItem.ReferenceType ?? string.Empty)
                                     ));
                row.Add(new XElement("td",
                                     new XAttribute("class", "requirement"),
                                     new XElement("p", documentReportItem.Requirement ?? string.Empty)
                                     ));

                tableBody.Add(row);
            }

            // The fixed id documenttable lets stylesheets or scripts find this table, and it
            // assumes the field is merged once per page.
            var documentTable = new XElement("table",
                                             new XAttribute("id", "documenttable"),
                                             tableHead, tableBody);

            // Nothing reaches the parent until this call, so an exception while the rows are built
            // leaves the parent unchanged.
            parent.Add(documentTable);
        }
    }
}
