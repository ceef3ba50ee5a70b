/*
 * Builds report merge fields from the report data service: one image field for the product
 * picture, and text fields drawn from the report options, the report information and the
 * assessment context. The image field's bytes come from a delegate and are read only when it is
 * invoked, while its MIME type is worked out as the field is built. Both image helpers fall back
 * when the context, product or image is missing. Both public methods are iterators, so the service
 * is not queried until a caller starts enumerating.
 */
using System.Collections.Generic;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Model;
using System.Threading;
using System;

namespace Valrozo.ReqMan.Reporting
{
    public class GeneralFieldsPlugin : ReporterPlugin
    {
        /// <summary>
        /// Gets the image merge fields.
        /// </summary>
        /// <returns>An image merge field collection.</returns>
        public override IEnumerable<ImageMergeField> GetImageMergeFields(ReportDataService reportDataService)
        {
            var productInformation = reportDataService.GetAssessmentContext();

            // The lambda captures the context, so the image bytes are read only when the field
            // invokes it; with no image, it yields null and the type is Mime.Unknown.
            yield return new ImageMergeField("ProductImage", () => GetProductImage(productInformation), GetMimeType(productInformation));
        }

        private static Mime GetMimeType(AsessementContext productInformation)
        {
            // Each link of the chain is checked in turn, so a missing context, product or image
            // all lead to the fallback rather than an exception.
            if (productInformation != null && productInformation.Product != null && productInformation.Product.ProductImage != null)
            {
                return Mime.Parse(productInformation.Product.ProductImage.MimeType);
            }

            return Mime.Unknown;
        }

        private static byte[] GetProductImage(AsessementContext productInformation)
        {
            if (productInformation != null && productInformation.Product != null && productInformation.Product.ProductImage != null)
            {
                return productInformation.Product.ProductImage.Data;
            }

            return null;
        }

        /// <summary>
        /// Gets the simple merge fields.
        /// </summary>
        /// <returns>A simple merge field collection.</returns>
        public override IEnumerable<SimpleMergeField> GetSimpleMergeFields(ReportDataService reportDataService)
        {
            var reportOptions = reportDataService.GetReportOptions();
            var reportInformation = reportDataService.GetReportInformation();
            var assessmentContext = reportDataService.GetAssessmentContext();

            yield return new SimpleMergeField("ReportTitle", reportOptions.ReportTitle);
            yield return new SimpleMergeField("ReportSubTitle", reportOptions.ReportSubTitle);
            yield return new SimpleMergeField("ReportStatus", reportOptions.ReportStatus);

            yield return new SimpleMergeField("CopyrightNotice", string.Format(ReporterResource.CopyrightNoticeFormatstring, DateTime.Today.Year, reportInformation.LicenceCompany));
            // "D" is the long date pattern, rendered with the thread's UI culture, so the text
            // follows the user's display language.
            yield return new SimpleMergeField("ReportDate", reportInformation.ReportDate.ToString("D", Thread.CurrentThread.CurrentUICulture));
            yield return new SimpleMergeField("GeneratorName", reportInformation.GeneratorName);
            yield return new SimpleMergeField("LicenseCompany", reportInformation.LicenceCompany);
            yield return new SimpleMergeField("LicensePerson", reportInformation.LicencePerson);

            // Product and, below, Manufacturer are read without the null checks used by the image
            // helpers, so both must be set on the context.
            yield return new SimpleMergeField("CommercialName", assessmentContext.Product.CommercialName);
            yield return new SimpleMergeField("Function", assessmentContext.Product.Function);
            yield return new SimpleMergeField("Model", assessmentContext.Product.Model);
            yield return new SimpleMergeField("ProductName", assessmentContext.Product.ProductName);
            yield return new SimpleMergeField("SerialNumber", assessmentContext.Product.SerialNumber);
            yield return new SimpleMergeField("Serie", assessmentContext.Product.Serie);
            // ToString with no arguments formats the year with the current culture.
            yield return new SimpleMergeField("YearOfManufacturing", assessmentContext.Product.YearOfManufacturing.ToString());

            yield return new SimpleMergeField("Address", assessmentContext.Manufacturer.Address);
            yield return new SimpleMergeField("BusinessName", assessmentContext.Manufacturer.BusinessName);
            yield return new SimpleMergeField("EmailAddress", assessmentContext.Manufacturer.EmailAddress);
            yield return new SimpleMergeField("FaxNumber", assessmentContext.Manufacturer.FaxNumber);
            yield return new SimpleMergeField("TelephoneNumber", assessmentContext.Manufacturer.TelephoneNumber);
            yield return new SimpleMergeField("Website", assessmentContext.Manufacturer.Website);
        }
    }
}
