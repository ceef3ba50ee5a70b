/*
 * Builds an HTML table of image report items and appends it to the given parent element. Merge
 * reads the image items from the report data service and takes the column titles and the
 * requirement label from StaticText by key. It writes a header row, then one body row per item: a
 * name cell holding the item's name and an image paragraph, and a description cell holding the
 * description and, for items with a requirement string, a labelled requirement paragraph.
 * FieldName only exposes the name given at construction.
 */
using System;
using System.Diagnostics.Contracts;
using System.Xml.Linq;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.References
{
    /// <summary>
    /// Merges a image-table html merge field into the overall Html document.
    /// </summary>    
    public class ImageTableHtmlMergeField : IHtmlMergeField
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor; Merge does not read it.
        /// </summary>
        private readonly string fieldName;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImageTableHtmlMergeField class.
        /// </summary>
        /// <param name="fieldName">Field name of merge field.</param>
        public ImageTableHtmlMergeField(string fieldName)
        {
            // An empty or null name breaks the contract, so FieldName is expected never to be
            // empty.
            Contract.Requires(!String.IsNullOrEmpty(fieldName), "fieldName is null or empty.");

            this.fieldName = fieldName;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a fieldName of merge field.
        /// </summary>
        public string FieldName
        {
            get
            {
                return fieldName;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Merges the html merge field into the overall Html document.
        /// </summary>
        /// <param name="parent">The parent element of the html merge field.</param>
        /// <param name="reportDataService">ReportDataService.</param>
        /// <param name="staticText">StaticText.</param>
        /// <param name="extensions">HtmlMergeFieldExtensions.</param>
        public void Merge(
            XElement parent,
            ReportDataService reportDataService,
            StaticText staticText,
            System.Collections.Generic.IEnumerable<IHtmlMergeFieldExtension> extensions)
        {
            Contract.Requires(parent != null, "parent is null.");
            Contract.Requires(reportDataService != null, "reportDataService is null.");
            Contract.Requires(staticText != null, "staticText is null.");
            Contract.Requires(extensions != null, "extensions is null.");

            // The items are only enumerated once, by the loop below; an empty sequence still
            // yields a table with its header and an empty tbody.
            var imageItems = reportDataService.GetImagesReportItems();

            // The header cells use the same class values, "name" and "description", as the body
            // cells, so CSS rules apply to each column as a whole.
            var header = new XElement(
                    "tr",
                    new XElement(
                        "th",
                        new XAttribute("class", "name"),
                        staticText.TryGetValue("ImageTableImage")),
                    new XElement(
                        "th",
                        new XAttribute("class", "description"),
                        staticText.TryGetValue("ImageTableDescription")));

            var thead = new XElement("thead", header);
            var tbody = new XElement("tbody");

            // Looked up once before the loop because every row reuses the same label.
            string requirementReferenceText = staticText.TryGetValue("ImageTableRequirementReference");

            foreach (var imageReportItem in imageItems)
            {
                var row = new XElement("tr");

                var linkUri = HtmlReporterHelper.WrapInParagraphIfNotNullOrEmpty(imageReportItem.Name);
                string imageReportItemUri = imageReportItem.GetHtmlUri();
                // The URI only decides whether the image paragraph is built at all. The img
                // content itself comes from GetMergefield(), with a fixed width of 250 and the
                // item name as alt text.
                var attributes = HtmlReporterHelper.ProcessIfNotNullOrEmpty(imageReportItemUri, uri => new XElement(
                        "p",
                        new XElement(
                            "img",
                            new XAttribute("width", 250), //Cannot exceed certain width
                            HtmlReporterHelper.WrapInAttributeIfNotNullOrEmpty(imageReportItem.Name, "alt"),
                            imageReportItem.GetMergefield())));

                string reportItemRequirements = imageReportItem.Requirement;
                // For a non-empty requirement string this yields an emphasized label, a line
                // break, then the requirement text, all in one paragraph.
                var requirementItem = HtmlReporterHelper.ProcessIfNotNullOrEmpty(
                    reportItemRequirements,
                    requirements => new XElement(
                        "p",
                        new XElement(
                            "em",
                            requirementReferenceText),
                        new XElement("br"),
                        requirements));

                var description = HtmlReporterHelper.WrapInParagraphIfNotNullOrEmpty(imageReportItem.Description);
                
                // Cell order matters: the name comes before the image, and in the next cell the
                // description comes before the requirement paragraph.
                row.Add(new XElement("td", new XAttribute("class", "name"), linkUri, attributes));
                row.Add(new XElement("td", new XAttribute("class", "description"), description, requirementItem));

                tbody.Add(row);
            }

            var table = new XElement(
                "table",
                new XAttribute("id", "imagetable"),
                thead,
                tbody);

            // The parent is changed only after every row has been built, so an exception inside
            // the loop leaves it untouched.
            parent.Add(table);
        }

        #endregion
    }
}
