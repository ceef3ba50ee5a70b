using Aspose.Words;
using System.Collections.Generic;
using System.Linq;

namespace Valrozo.ReqMan.Reporting {
    /// <summary>
    /// A default implementation of the IRepoterPlugin that can be inheritated from as to not define every interface method individually.
    /// </summary>
    public class ReporterPlugin : IReporterPlugin {

        /// <summary>
        /// Returns all html merge fields that are overloaded by the current plugin.
        /// </summary>
        /// <returns>A collection of merge fields</returns>
        public virtual IEnumerable<IHtmlMergeField> GetHtmlMergeFields() {
            // Each default returns an empty collection, so a plugin overrides only what it adds
            // and callers never get null.
            return Enumerable.Empty<IHtmlMergeField>();
        }

        /// <summary>
        /// Returns all html merge field extensions that are registered by the current plugin.
        /// </summary>
        /// <returns>A collection of extensions</returns>
        public virtual IEnumerable<IHtmlMergeFieldExtension> GetHtmlMergeFieldsExtensions() {
            return Enumerable.Empty<IHtmlMergeFieldExtension>();
        }

        /// <summary>
        /// Returns all image merge fields that are overloaded by the current plugin.
        /// </summary>
        /// <param name="reportDataService">The active report data service</param>
        /// <returns>A collection of merge fields</returns>
        public virtual IEnumerable<ImageMergeField> GetImageMergeFields(ReportDataService reportDataService) {
            // Takes the data service so an override can build image fields from report data.
            return Enumerable.Empty<ImageMergeField>();
        }

        /// <summary>
        /// Returns all optional blocks that are registered by the current plugin.
        /// </summary>
        /// <returns>A collection of optional blocks</returns>
        public virtual IEnumerable<OptionalBlock> GetOptionalBlocks() {
            return Enumerable.Empty<OptionalBlock>();
        }

        /// <summary>
        /// Returns all print merge fields that are overloaded by the current plugin.
        /// </summary>
        /// <returns>A collection of merge fields</returns>
        public virtual IEnumerable<IPrintMergeField> GetPrintMergeFields() {
            return Enumerable.Empty<IPrintMergeField>();
        }

        /// <summary>
        /// Returns all print merge field extensions that are registered by the current plugin.
        /// </summary>
        /// <returns>A collection of extensions</returns>
        public virtual IEnumerable<IPrintMergeFieldExtension> GetPrintMergeFieldsExtensions() {
            return Enumerable.Empty<IPrintMergeFieldExtension>();
        }

        /// <summary>
        /// Returns all simple merge fields that are overloaded by the current plugin.
        /// </summary>
        /// <param name="reportDataService">The active report data service</param>
        /// <returns>A collection of merge fields</returns>
        public virtual IEnumerable<SimpleMergeField> GetSimpleMergeFields(ReportDataService reportDataService) {
            // Takes the data service so an override can build field values from report data.
            return Enumerable.Empty<SimpleMergeField>();
        }

        /// <summary>
        /// Returns a collection of all merge field names that are determnined by (bookmarks in the active report template) that will be used to merge text based style information into the current report.
        /// </summary>
        /// <returns>A collection of merge fields names.</returns>
        public virtual IEnumerable<string> PrintGetMergeFieldNamesUsedToSetStyleInfo() {
            // Empty by default, so no template bookmarks are used to carry style information
            // unless a plugin supplies names.
            return Enumerable.Empty<string>();
        }
    }
}
