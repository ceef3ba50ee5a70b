/*
 * Adds rows to an HTML requirement listing for each image reference linked to the current
 * assessment item. The image report items are filtered by whether their requirement references
 * contain the item's id. For each match, it writes a row with an icon cell, a cell holding the
 * image name and thumbnail, and a description cell.
 */
using System.Diagnostics.Contracts;
using System.Linq;
using System.Xml.Linq;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.References
{
    public class ImageTableHtmlMergeFieldExtension : IHtmlMergeFieldExtension
    {
        private readonly string fieldName;

        public ImageTableHtmlMergeFieldExtension(string fieldName)
        {
            Contract.Requires(!string.IsNullOrEmpty(fieldName));

            this.fieldName = fieldName;
        }

        public string FieldName
        {
            get { return fieldName; }
        }

        public void Extend(object currentItem, XElement parent, ReportDataService reportDataService,
                           StaticText staticText)
        {
            Contract.Requires(parent != null);
            Contract.Requires(reportDataService != null);
            Contract.Requires(staticText != null);

            // The method returns quietly for a null item or any type other than AssessmentItem.
            var assessmentItem = currentItem as AssessmentItem;

            if (assessmentItem == null) return;

            // An image is listed under every requirement whose id appears in its RequirementRefs,
            // so the same image can show up under several requirements.
            var imageReferencesForCurrentRequirement =
                reportDataService.GetImagesReportItems().
                                  Where(x => x.RequirementRefs.Contains(assessmentItem.Id));

            foreach (var linkedImage in imageReferencesForCurrentRequirement)
            {
                var header = HtmlReporterHelper.WrapInParagraphIfNotNullOrEmpty(linkedImage.Name, "header");
                // The URI only decides whether the thumbnail paragraph is made and is not written
                // into it. The img element gets a width of 250 and the name as alt text, and
                // GetMergefield() supplies its content.
                var image = HtmlReporterHelper.ProcessIfNotNullOrEmpty
                    (linkedImage.GetHtmlUri(),
                        uri => new XElement("p", new XElement("img",
                            new XAttribute("class", "thumb"), new XAttribute("width", 250),
                            HtmlReporterHelper.WrapInAttributeIfNotNullOrEmpty(linkedImage.Name, "alt"),
                            linkedImage.GetMergefield())));
                var description =
                    HtmlReporterHelper.WrapInParagraphIfNotNullOrEmpty(linkedImage.Description, null);

                var row = new XElement("tr");
                // The icon's alt text comes from the ImageTableImage caption, which is the same
                // caption the print table uses for its image column header.
                row.Add(new XElement("td",
                                     new XAttribute("class", "col1"),
                                     new XElement("img",
                                                  new XAttribute("src", "$ResourcesFolder$/image.png"),
                                                  HtmlReporterHelper.WrapInAttributeIfNotNullOrEmpty(staticText.TryGetValue("ImageTableImage"), "alt"))));
                row.Add(new XElement("td", new XAttribute("class", "col2"),
                                     header, image));
                row.Add(new XElement("td", new XAttribute("class", "col3"),
                                     description));

                parent.Add(row);
            }
        }
    }
}
