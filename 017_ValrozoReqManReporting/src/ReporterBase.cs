/*
 * Drives report generation for a document type T and leaves loading, field merging and saving to
 * subclasses. Generate first loads the template through LoadDocument. A missing file or any load
 * exception becomes an error result. Only when a document is loaded does it call MergeFields with
 * the plugins given at construction. Save hands the document to OnSaveDocument and, once it is
 * saved, opens the file with the shell, mapping I/O and access failures to SaveReportResult
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Valrozo.ReqMan.Reporting
{
    public abstract class ReporterBase<T> where T : class
    {
        /// <summary>
        /// Stored as given and passed to every MergeFields call; the constructor's precondition
        /// rejects null but not an empty array.
        /// </summary>
        private readonly IReporterPlugin[] plugins;

        protected ReporterBase(IReporterPlugin[] plugins)
        {
            System.Diagnostics.Contracts.Contract.Requires<ArgumentNullException>(plugins != null, "plugins is null.");

            this.plugins = plugins;
        }


        public string OutputFolder { get; set; }

        public string ResourcesFolder { get; set; }

        public string RelativePathToResourcesFolder { get; set; }

        public ReportGenerationResult<T> Generate(string templateFileName, ReportDataService reportDataService, StaticText staticText)
        {
            System.Diagnostics.Contracts.Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(templateFileName), "templateFileName is null or empty.");
            System.Diagnostics.Contracts.Contract.Requires<ArgumentNullException>(reportDataService != null, "reportDataService is null.");
            System.Diagnostics.Contracts.Contract.Requires<ArgumentNullException>(staticText != null, "staticText is null.");

            // A template that does not exist or cannot be loaded yields an error and no Result, so
            // the early return below skips merging. If LoadDocument returns null without throwing,
            // the result has neither Result nor ErrorMessage.
            ReportGenerationResult<T> result = GetTemplateDocument(templateFileName);

            if (!result.HasResult)
            {
                return result;
            }

            MergeFields(result.Result, reportDataService, staticText, plugins);

            return result;
        }

        public SaveReportResult Save(T document, string targetFileName)
        {
            System.Diagnostics.Contracts.Contract.Requires<ArgumentNullException>(document != null, "document is null.");
            System.Diagnostics.Contracts.Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(targetFileName), "targetFileName is null or empty.");

            return SaveDocument(document, targetFileName);
        }

        protected static List<string> CreateListWithRequiredTemplateBlocks(ReportOptions reportOptions)
        {
            System.Diagnostics.Contracts.Contract.Requires<ArgumentNullException>(reportOptions != null, "reportOptions is null.");

            // Returns the FieldName of each selected optional block, in the order of
            // OptionalBlocks, and an empty list if none is selected; blocks A (selected), B (not),
            // C (selected) give [A, C].
            IEnumerable<string> result =
                (from block in reportOptions.OptionalBlocks where block.Selected
                    select block.FieldName);
            return result.ToList();
        }

        private ReportGenerationResult<T> GetTemplateDocument(string templateFileName)
        {
            ReportGenerationResult<T> result;

            if (File.Exists(templateFileName))
            {
                try
                {
                    // Any exception thrown by the subclass loader is swallowed and replaced by the
                    // CannotOpenTemplateException message.
                    result = new ReportGenerationResult<T> { Result = LoadDocument(templateFileName) };
                }
                catch
                {
                    result = new ReportGenerationResult<T>
                    {
                        ErrorMessage = ReporterResource.CannotOpenTemplateException
                    };
                }
            }
            else
            {
                return new ReportGenerationResult<T>
                         {
                             ErrorMessage = ReporterResource.CannotFindTemplate
                         };
            }

            return result;
        }

        private SaveReportResult SaveDocument(T document, string fileName)
        {
            try
            {
                // Only IOException and UnauthorizedAccessException from the subclass save become
                // results below; other exceptions propagate to the caller.
                var result = OnSaveDocument(document, fileName);

                if (result.IsSaved)
                {
                    try
                    {
                        // Opens the saved file with the shell's default program; a failure here
                        // does not undo the save, so IsSaved stays true while ErrorMessage reports
                        // the open failure.
                        System.Diagnostics.Process.Start(fileName);
                    }
                    catch
                    {
                        result.IsStarted = false;
                        result.ErrorMessage = ReporterResource.OpenReportException;
                    }
                }

                return result;
            }
            catch (IOException)
            {
                return new SaveReportResult
                         {
                             IsSaved = false,
                             ErrorMessage = ReporterResource.SaveIOException
                         };
            }
            catch (UnauthorizedAccessException)
            {
                return new SaveReportResult
                         {
                             IsSaved = false,
                             ErrorMessage = ReporterResource.SaveUnauthorizedAccessException
                         };
            }
        }

        protected abstract T LoadDocument(string fileName);

        /// <summary>
        /// Receives the loaded template document and fills it in place; Generate then returns that
        /// same instance.
        /// </summary>
        protected abstract void MergeFields(T document, ReportDataService reportDataService, StaticText staticText, IEnumerable<IReporterPlugin> plugins);

        protected abstract SaveReportResult OnSaveDocument(T document, string fileName);
    }
}
