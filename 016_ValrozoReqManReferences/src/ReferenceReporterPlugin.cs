/*
 * Supplies the reference-related parts of report generation. It builds one image merge field per
 * image item from the report data service, and declares two optional blocks for the document and
 * image tables. It also provides the matching print and HTML merge fields, their
 * "AssessmentResult" extensions, and the merge field names used to set style info. Image bytes are
 * read from disk only when a field's delegate is invoked, while the MIME type is worked out when
 * the field is built.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Reporting;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.References
{
    internal class ReferenceReporterPlugin : ReporterPlugin
    {
        #region ReporterPlugin Members

        /// <summary>
        /// An empty path or a file that is not on disk yields null instead of bytes.
        /// </summary>
        private static byte[] LoadProductImage(ReferenceReportItem item)
        {
            Contract.Requires(item != null);
            
            return 
                string.IsNullOrEmpty(item.FilePath) 
                    || !File.Exists(item.FilePath) 
                    ? null 
                    : File.ReadAllBytes(item.FilePath);
        }

        /// <summary>
        /// Uses the same guard as LoadProductImage, so an item without a readable file gets
        /// Mime.Unknown; otherwise the type comes from the file name.
        /// </summary>
        private static Mime GetMimeType(ReferenceReportItem item)
        {
            Contract.Requires(item != null);

            return
                string.IsNullOrEmpty(item.FilePath)
                    || !File.Exists(item.FilePath)
                    ? Mime.Unknown
                    : Mime.FromFileName(item.FilePath);
        }

        public override IEnumerable<ImageMergeField> GetImageMergeFields(ReportDataService reportDataService)
        {
            foreach (var item in reportDataService.GetImagesReportItems())
            {
                // The lambda captures this per-iteration copy, so each deferred loader reads its
                // own item rather than whatever item the loop variable last held.
                var localItem = item;
                // The loader delegate postpones the disk read until the field's image is actually
                // needed.
                yield return new ImageMergeField(
                    item.GetMergefieldName(),
                    () => LoadProductImage(localItem),
                    GetMimeType(item));
            }
        }


        public override IEnumerable<OptionalBlock> GetOptionalBlocks()
        {
            // "DocumentTable" and "ImageTable" tie these blocks to the print and HTML merge fields
            // of the same names declared below.
            yield return new OptionalBlock("2B86D6F8-557B-4ED4-8F7A-09A400C81A78", "DocumentTable", ReportingResources.Documents, 85);
            yield return new OptionalBlock("D7929143-DBEB-43E3-B105-9F6F61FC78D2", "ImageTable", ReportingResources.Images, 90);
        }

        public override IEnumerable<IPrintMergeField> GetPrintMergeFields()
        {
            yield return new DocumentTablePrintMergeField("DocumentTable");
            yield return new ImageTablePrintMergeField("ImageTable");
        }

        public override IEnumerable<IPrintMergeFieldExtension> GetPrintMergeFieldsExtensions()
        {
            // The image and document table extensions both attach to the "AssessmentResult" field,
            // in the same way as the HTML extensions.
            yield return new ImageTablePrintMergeFieldExtension("AssessmentResult");
            yield return new DocumentTablePrintMergeFieldExtension("AssessmentResult");
        }

        public override IEnumerable<IHtmlMergeFieldExtension> GetHtmlMergeFieldsExtensions()
        {
            yield return new ImageTableHtmlMergeFieldExtension("AssessmentResult");
            yield return new DocumentTableHtmlMergeFieldExtension("AssessmentResult");
        }

        public override IEnumerable<IHtmlMergeField> GetHtmlMergeFields()
        {
            yield return new DocumentTableHtmlMergeField("DocumentTable");
            yield return new ImageTableHtmlMergeField("ImageTable");
        }

        /// <summary>
        /// Each value field is paired with a Caption field: five pairs cover the document table and
        /// two cover the image table.
        /// </summary>
        public override IEnumerable<string> PrintGetMergeFieldNamesUsedToSetStyleInfo()
        {
            yield return "DocumentNameCaption";
            yield return "DocumentName";
            yield return "DocumentFilePathCaption";
            yield return "DocumentFilePath";
            yield return "DocumentDescriptionCaption";
            yield return "DocumentDescription";
            yield return "DocumentCategoryCaption";
            yield return "DocumentCategory";
            yield return "DocumentRequirementCaption";
            yield return "DocumentRequirement";
            
            yield return "ImageNameCaption";
            yield return "ImageName";
            yield return "ImageDescriptionCaption";
            yield return "ImageDescription";
        }

        #endregion
    }
}
