/*
 * Drives the report service end to end through ReportHost, covering web page and Word exports of
 * the project, the report language, print preview, template errors, save failures and report
 * options kept with the project. Each test gets a fresh host. The host's save double decides where
 * the report goes, and its message service collects what the user would be told. Dispose removes
 * any templates folder it created.
 */
namespace Valrozo.ReqMan.Reporting.Tests
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml.Linq;
    using DocumentFormat.OpenXml.Packaging;
    using Unity;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Model;
    using Xunit;

    public class ReportTests : IDisposable
    {
        private static readonly XNamespace Xhtml = "http://www.w3.org/1999/xhtml";
        private readonly ReportHost host = new ReportHost();

        public void Dispose()
        {
            host.Dispose();
        }

        [Fact]
        public void ExportToWebPageWritesThePageWithTheProjectDataAndTheProductImageWithItsThumbnail()
        {
            string path = host.ReportPath("Press.xhtml");
            // Deselecting the Conclusion block removes its element from the page, while
            // Introduction, still selected, stays.
            host.SelectBlock("Conclusion", false);

            host.ReportService.ReportToXhtml(host.Project);

            var page = XDocument.Load(path);
            string text = page.Root.Value;
            Assert.Contains("Press brake PB 200", text);
            Assert.Contains("Bending Works Ltd", text);
            Assert.Contains("Evaluation user", text);
            Assert.DoesNotContain("{MergeField", text);
            // Every element, not just the root, must be in the XHTML namespace.
            Assert.All(page.Descendants(), element => Assert.Equal(Xhtml, element.Name.Namespace));
            Assert.NotNull(page.Descendants(Xhtml + "table").SingleOrDefault(table => (string)table.Attribute("id") == "assessmenttable"));
            Assert.NotNull(page.Descendants().SingleOrDefault(element => (string)element.Attribute("id") == "introduction"));
            Assert.Null(page.Descendants().SingleOrDefault(element => (string)element.Attribute("id") == "conclusion"));

            // The product image is shown as a thumbnail wrapped in a link to the full image, and
            // both files must be in Press_files beside the page.
            var link = page.Descendants(Xhtml + "a").Single(a => (string)a.Attribute("class") == "imagelink");
            string resources = Path.Combine(Path.GetDirectoryName(path), "Press_files");
            Assert.True(File.Exists(Path.Combine(resources, Path.GetFileName((string)link.Attribute("href")))));
            string thumb = Path.Combine(resources, Path.GetFileName((string)link.Element(Xhtml + "img").Attribute("src")));
            Assert.Contains("_thumb", thumb);
            Assert.True(File.Exists(thumb));
            Assert.True(File.Exists(Path.Combine(resources, "report.css")));
        }

        [Fact]
        public void ExportToWordWritesADocumentWithTheProjectDataAndTheSelectedBlocksOnly()
        {
            string path = host.ReportPath("Press.docx");
            host.ReportOptions.Introduction = "Scope of this assessment.";
            host.ReportOptions.Conclusion = "The press conforms.";
            // The conclusion text is set but its block is deselected, so only the introduction
            // text may appear.
            host.SelectBlock("Conclusion", false);

            host.ReportService.ReportToWordProcessor(host.Project, "docx");

            using (var document = WordprocessingDocument.Open(path, false))
            {
                var body = document.MainDocumentPart.Document.Body;
                Assert.Contains("Press brake PB 200", body.InnerText);
                Assert.Contains("Scope of this assessment.", body.InnerText);
                Assert.DoesNotContain("The press conforms.", body.InnerText);
                Assert.DoesNotContain("MERGEFIELD", body.InnerXml);
                Assert.True(body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Table>().Count() >= 2);
                Assert.Equal("Evaluation version", document.ExtendedFilePropertiesPart.Properties.Company.Text);
            }
        }

        [Theory]
        [InlineData("nl", "Identificatie", "Evaluatiegebruiker")]
        [InlineData("en", "Identification", "Evaluation user")]
        public void ReportIsInTheLanguageChosenInTheOptions(string language, string staticText, string resourceText)
        {
            // The language is saved in the settings and read back through a fresh resolve before
            // the culture is set from it.
            var settings = host.Application.Container.Resolve<LanguageSettings>();
            settings.GuiLanguage = language;
            settings.Save();
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            // The language is applied at start as the bootstrapper applies it.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(host.Application.Container.Resolve<LanguageSettings>().GuiLanguage);
            try
            {
                string path = host.ReportPath("Press.xhtml");
                host.ReportService.ReportToXhtml(host.Project);

                var page = XDocument.Load(path);
                // Checks the page's lang attribute and two texts in that language: the one passed
                // as staticText and the one passed as resourceText.
                Assert.Equal(language, (string)page.Root.Attribute("lang"));
                Assert.Contains(staticText, page.Root.Value);
                Assert.Contains(resourceText, page.Root.Value);
            }
            finally
            {
                // Restores the thread's UI culture, so later tests on this thread do not run in
                // the chosen language.
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        [Fact]
        public void PrintPreviewShowsTheWordProcessorReport()
        {
            // With preview requested, the print double records the document instead of printing,
            // and no message may be shown.
            host.ReportService.Print(host.Project, true);

            Assert.NotNull(host.PrintDialog.Previewed);
            Assert.Empty(host.Application.Messages.Shown);
        }

        [Fact]
        public void MissingOrUnreadableTemplateIsReportedAndNothingIsMerged()
        {
            // The reporters are built directly with no data providers and no plugins, so only
            // template loading is exercised.
            var data = new ReportDataService(new IReportDataProvider[0]);
            var text = StaticText.Create("xhtml", "en", null);
            string broken = Path.Combine(host.Application.Folder, "broken.docx");
            // A .docx file holding plain text is not a valid Word package, so opening it fails.
            File.WriteAllText(broken, "<html>");

            var missing = new XhtmlReporter(new IReporterPlugin[0]).Generate(Path.Combine(host.Application.Folder, "missing.xhtml"), data, text);
            var unreadable = new WordProcessorReporter(new IReporterPlugin[0]).Generate(broken, data, text);

            Assert.False(missing.HasResult);
            Assert.Equal("The report template cannot be found.", missing.ErrorMessage);
            Assert.False(unreadable.HasResult);
            Assert.Equal("The report template cannot be opened.", unreadable.ErrorMessage);
        }

        [Fact]
        public void ReportThatCannotBeWrittenIsReportedToTheUser()
        {
            // The answer points into a folder that does not exist, and ReportPath is skipped, so
            // that folder is never created.
            host.SaveFile.Answer = Path.Combine(host.Application.Folder, "no such folder", "Press.docx");
            host.ReportService.ReportToWordProcessor(host.Project, "docx");
            // Then a valid path is used, but with the pdf format, which gives the second message.
            host.ReportPath("Press.pdf");
            host.ReportService.ReportToWordProcessor(host.Project, "pdf");

            Assert.Equal(
                new[] { "The report cannot be saved. The file may be open in another program.", "Saving the report in this format is not supported." },
                host.Application.Messages.Shown);
            // No Press.pdf file is written for the unsupported format.
            Assert.False(File.Exists(host.SaveFile.Answer));
        }

        [Fact]
        public void ReportOptionsAreSavedWithTheProject()
        {
            host.SelectBlock("Introduction", false);
            host.ReportOptions.Conclusion = "The press conforms.";
            host.Application.Save(host.Project);

            // Project is replaced by the reopened one, so ReportOptions reads the options that
            // were saved.
            host.Project = host.Application.Open(host.Project.ProjectDataConnectionString);

            Assert.False(host.ReportOptions.OptionalBlocks.Single(block => block.FieldName == "Introduction").Selected);
            // Conclusion was never deselected and stays selected after reopening.
            Assert.True(host.ReportOptions.OptionalBlocks.Single(block => block.FieldName == "Conclusion").Selected);
            Assert.Equal("The press conforms.", host.ReportOptions.Conclusion);
        }
    }
}
