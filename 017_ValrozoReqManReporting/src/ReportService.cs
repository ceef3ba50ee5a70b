/*
 * Each report runs the same chain. A template path is chosen from the user's and the application's
 * folders by language. A reporter (XhtmlReporter or WordProcessorReporter) is built with the
 * plugins and fills the template from a ReportDataService over the data providers and from the
 * static texts of the GUI language. The document is then saved to a file picked in the save dialog
 * or sent to the print service. Failures at generating or saving are shown as error messages and
 * stop the chain without an exception.
 */
namespace Valrozo.ReqMan.Reporting
{
    using System;
    using System.Diagnostics.Contracts;
    using System.IO;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Model;
    using Valrozo.ReqMan.Reporting.Source;

    /// <summary>
    /// Makes the report of a project from the templates of the user's language: as a web page, as a
    /// word-processor file or on the printer. Every report reads the project's data afresh.
    /// </summary>
    public class ReportService
    {
        /// <summary>
        /// Tried after the GUI language when looking for templates and static texts; the split in
        /// GetTemplatePath also allows a ";"-separated list here.
        /// </summary>
        private const string FallbackLanguages = "en";
        private const string XhtmlTemplateType = "xhtml";
        private const string XhtmlExtension = "xhtml";
        private const string WordProcessorTemplateType = "wordprocessor";
        private const string WordProcessorTemplateExtension = "docx";
        /// <summary>
        /// Extension meaning "let the user pick any of the word-processor types in the save
        /// dialog".
        /// </summary>
        private const string AnyWordProcessorExtension = "*";
        /// <summary>
        /// Name of the folder beside an XHTML template whose files are copied next to each saved
        /// page.
        /// </summary>
        private const string TemplateResourcesFolderName = "resources";

        private readonly IReportDataProvider[] dataProviders;
        private readonly LanguageSettings languageSettings;
        private readonly IMessageBoxService messageBoxService;
        private readonly IReporterPlugin[] plugins;
        private readonly IPrintDialogService printDialogService;
        private readonly ISaveFileService saveFileService;

        public ReportService(
            IReporterPlugin[] plugins,
            IReportDataProvider[] dataProviders,
            LanguageSettings languageSettings,
            IMessageBoxService messageBoxService,
            ISaveFileService saveFileService,
            IPrintDialogService printDialogService)
        {
            Contract.Requires<ArgumentNullException>(plugins != null, "plugins is null.");
            Contract.Requires<ArgumentNullException>(dataProviders != null, "dataProviders is null.");
            Contract.Requires<ArgumentNullException>(languageSettings != null, "languageSettings is null.");
            Contract.Requires<ArgumentNullException>(messageBoxService != null, "messageBoxService is null.");
            Contract.Requires<ArgumentNullException>(saveFileService != null, "saveFileService is null.");
            Contract.Requires<ArgumentNullException>(printDialogService != null, "printDialogService is null.");

            this.plugins = plugins;
            this.dataProviders = dataProviders;
            this.languageSettings = languageSettings;
            this.messageBoxService = messageBoxService;
            this.saveFileService = saveFileService;
            this.printDialogService = printDialogService;
        }

        /// <summary>
        /// Prints the word-processor report, after the printer dialog, or shows its print preview.
        /// </summary>
        public void Print(IProject project, bool preview)
        {
            Contract.Requires<ArgumentNullException>(project != null, "project is null.");

            // No OutputFolder is set here, as nothing is written to disk when printing.
            var reporter = new WordProcessorReporter(plugins);
            var document = Generate(reporter, WordProcessorTemplateType, WordProcessorTemplateExtension);
            // Generate has already shown the error, so nothing is printed.
            if (document == null)
            {
                return;
            }

            if (preview)
            {
                WordProcessorReporter.PrintPreview(document, printDialogService, false);
            }
            else
            {
                WordProcessorReporter.Print(document, printDialogService, true);
            }
        }

        /// <summary>
        /// Saves the report as a word-processor file of the extension ("docx", "doc", "pdf"), or of
        /// the type chosen in the save dialog for "*".
        /// </summary>
        public void ReportToWordProcessor(IProject project, string extension)
        {
            Contract.Requires<ArgumentNullException>(project != null, "project is null.");
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(extension), "extension is null or empty.");

            // For "*" the proposed name gets the docx extension, while the filter offers all three
            // types.
            string fileName = AskForReportFileName(
                project,
                extension == AnyWordProcessorExtension ? WordProcessorTemplateExtension : extension,
                GetWordProcessorFilter(extension));
            if (fileName == null)
            {
                return;
            }

            // The reporter writes beside the chosen file.
            var reporter = new WordProcessorReporter(plugins) { OutputFolder = Path.GetDirectoryName(fileName) };
            // Save ignores a null document, since Generate has already reported it.
            Save(reporter, Generate(reporter, WordProcessorTemplateType, WordProcessorTemplateExtension), fileName);
        }

        /// <summary>
        /// Saves the report as a web page. Its images and the template's resources go to a folder
        /// beside the page named after it, e.g. Report_files for Report.xhtml.
        /// </summary>
        public void ReportToXhtml(IProject project)
        {
            Contract.Requires<ArgumentNullException>(project != null, "project is null.");

            string fileName = AskForReportFileName(project, XhtmlExtension, ReportServiceResource.XhtmlFilter);
            if (fileName == null)
            {
                return;
            }

            string outputFolder = Path.GetDirectoryName(fileName);
            // Example: C:\Out\Report.xhtml gives the folder name Report_files and the folder
            // C:\Out\Report_files.
            string resourcesFolderName = Path.GetFileNameWithoutExtension(fileName) + "_files";
            string resourcesFolder = Path.Combine(outputFolder, resourcesFolderName);
            string templateFileName = GetTemplatePath(XhtmlTemplateType, XhtmlExtension);

            // CreateDirectory does nothing when the folder exists. The folder and the copied
            // resources stay even when generation then fails.
            Directory.CreateDirectory(resourcesFolder);
            string templateResourcesFolder = Path.Combine(Path.GetDirectoryName(templateFileName), TemplateResourcesFolderName);
            if (Directory.Exists(templateResourcesFolder))
            {
                foreach (string resource in Directory.GetFiles(templateResourcesFolder))
                {
                    // Overwriting lets a report saved again under the same name replace older
                    // copies of the resources.
                    File.Copy(resource, Path.Combine(resourcesFolder, Path.GetFileName(resource)), true);
                }
            }

            var reporter = new XhtmlReporter(plugins)
                               {
                                   OutputFolder = outputFolder,
                                   ResourcesFolder = resourcesFolder,
                                   RelativePathToResourcesFolder = resourcesFolderName
                               };
            Save(reporter, Generate(reporter, XhtmlTemplateType, XhtmlExtension), fileName);
        }

        private static string GetWordProcessorFilter(string extension)
        {
            switch (extension)
            {
                case "docx":
                    return ReportServiceResource.Word2007Filter;
                case "doc":
                    return ReportServiceResource.Word972003Filter;
                case "pdf":
                    return ReportServiceResource.PdfFilter;
                default:
                    // Also taken for "*" and for any other extension: all three filters joined,
                    // giving one "label|patterns" pair per type.
                    return string.Join(
                        "|", ReportServiceResource.Word2007Filter, ReportServiceResource.Word972003Filter, ReportServiceResource.PdfFilter);
            }
        }

        /// <summary>
        /// Proposes the project's name in the reports folder; null when the user cancels.
        /// </summary>
        private string AskForReportFileName(IProject project, string extension, string filter)
        {
            saveFileService.InitialDirectory = PathHelper.ReportFolder;
            // Example: a connection string ending in Plant.rqm proposes Plant.xhtml; with no
            // connection string the proposal is Report plus the extension.
            saveFileService.FileName = Path.ChangeExtension(Path.GetFileName(project.ProjectDataConnectionString ?? "Report"), extension);
            saveFileService.Filter = filter;

            // The dialog writes the chosen name back into FileName, which is read only when the
            // result is true.
            return saveFileService.ShowDialog() == true ? saveFileService.FileName : null;
        }

        /// <summary>
        /// Returns null after telling the user why when the template is missing or cannot be read.
        /// </summary>
        private T Generate<T>(ReporterBase<T> reporter, string templateType, string templateExtension) where T : class
        {
            // The static texts come in the GUI language, falling back to the fallback languages.
            StaticText staticText = StaticText.Create(templateType, languageSettings.GuiLanguage, FallbackLanguages);
            // Each call gets a new ReportDataService over the same providers.
            ReportGenerationResult<T> result = reporter.Generate(
                GetTemplatePath(templateType, templateExtension), new ReportDataService(dataProviders), staticText);

            // On failure the message is shown here, so callers only test the returned document for
            // null.
            if (!result.HasResult)
            {
                messageBoxService.ShowError(result.ErrorMessage);
            }

            return result.Result;
        }

        /// <summary>
        /// The user's own template comes before the application's, the user's language before the
        /// fallback language. With none found, the application's template of the user's language is
        /// named, which the reporter reports missing.
        /// </summary>
        private string GetTemplatePath(string templateType, string templateExtension)
        {
            // Example: GUI language "de" gives ["de", "en"]. An empty GUI language gives just
            // ["en"], because empty entries are dropped, so languages[0] always exists. "en" gives
            // ["en", "en"], and English is checked twice.
            string[] languages = (languageSettings.GuiLanguage + ";" + FallbackLanguages).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string language in languages)
            {
                // Search order for ["de", "en"]: custom de, application de, custom en, application
                // en; the first existing file wins.
                foreach (string path in new[]
                                            {
                                                PathHelper.GetCustomTemplatePath(language, templateType, templateExtension),
                                                PathHelper.GetApplicationTemplatePath(language, templateType, templateExtension)
                                            })
                {
                    if (File.Exists(path))
                    {
                        return path;
                    }
                }
            }

            // languages[0] is the GUI language, or the fallback when the GUI language is empty.
            return PathHelper.GetApplicationTemplatePath(languages[0], templateType, templateExtension);
        }

        private void Save<T>(ReporterBase<T> reporter, T document, string fileName) where T : class
        {
            // A null document comes from a failed Generate, whose error has already been shown.
            if (document == null)
            {
                return;
            }

            SaveReportResult result = reporter.Save(document, fileName);
            // Save errors are reported to the user and not thrown.
            if (result.HasErrors)
            {
                messageBoxService.ShowError(result.ErrorMessage);
            }
        }
    }
}
