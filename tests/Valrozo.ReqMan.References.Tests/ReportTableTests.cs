/*
 * Renders the report of a project holding two references to section s1, a categorised document and
 * an image copied into the project, to a web page and to a Word document, and checks that both
 * carry them. Each test gets its own host. The constructor registers the reference data provider
 * and report plugin by name in the application's container, reopens the project and adds the
 * references. Dispose removes any templates folder the host made.
 */
namespace Valrozo.ReqMan.References.Tests
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using DocumentFormat.OpenXml.Packaging;
    using Unity;
    using Valrozo.ReqMan.References.Model;
    using Valrozo.ReqMan.References.Repositories;
    using Valrozo.ReqMan.References.Wpf;
    using Valrozo.ReqMan.Reporting;
    using Valrozo.ReqMan.Reporting.Tests;
    using Xunit;

    /// <summary>
    /// The report with the references module registered as the program's catalogue and
    /// ReferencesModule2 register it, for a project holding a document and an image that cite the
    /// first section.
    /// </summary>
    public class ReportTableTests : IDisposable
    {
        /// <summary>
        /// Every element of the exported page is in the XHTML namespace, so each lookup joins this
        /// namespace to the local name.
        /// </summary>
        private static readonly XNamespace Xhtml = "http://www.w3.org/1999/xhtml";
        private readonly ReportHost host = new ReportHost();

        public ReportTableTests()
        {
            var container = host.Application.Container;
            new ReferencesModelModule(container);
            container.RegisterType<IReportDataProvider, ReferenceReportDataProvider>("ReferenceListReportDataProvider");
            // The plugin type is found by its full name in the assembly of
            // ReferenceReportDataProvider. Both registrations are named, so they sit beside other
            // registrations of the same interface.
            container.RegisterType(
                typeof(IReporterPlugin),
                typeof(ReferenceReportDataProvider).Assembly.GetType("Valrozo.ReqMan.References.ReferenceReporterPlugin"),
                "ReferenceListReporterPlugin");
            // The host's project is replaced by a fresh load of its file, opened after the
            // registrations above.
            host.Project = host.Application.Open(host.Project.ProjectDataConnectionString);

            var references = host.Project.ProjectServiceLocator.GetInstance<IReferenceItemRepository>();
            var utilities = new ReferenceUtilities(host.Application.Session, host.Application.Messages);
            var category = new ReferenceType { Id = "c1", Name = "Standards" };
            host.Project.ProjectServiceLocator.GetInstance<IReferenceTypeRepository>().GetAll().Add(category);

            var document = references.Create("s1", false);
            document.Name = "Safety of machinery";
            document.Year = "2010";
            document.URL = "www.example.org/safety";
            document.ReferenceType = category;
            references.GetAll().Add(document);

            string picture = Path.Combine(host.Application.Folder, "guard.png");
            using (var bitmap = new Bitmap(320, 240))
            {
                bitmap.Save(picture, ImageFormat.Png);
            }

            // The image is first copied into the project's folder, and the reference stores both
            // paths of that copy.
            var copy = utilities.CopyImageLocale(picture, 0, false);
            var image = references.Create("s1", true);
            image.Name = "Guard of the press";
            image.RelativeLocalPath = copy.RelativePath;
            image.AbsoluteLocalPath = copy.AbsolutePath;
            references.GetAll().Add(image);
        }

        public void Dispose()
        {
            host.Dispose();
        }

        [Fact]
        public void WebPageListsTheDocumentsAndImagesAndShowsThemUnderTheRequirementTheyCite()
        {
            string path = host.ReportPath("Press.xhtml");

            host.ReportService.ReportToXhtml(host.Project);

            var page = XDocument.Load(path);
            var documentRow = page.Descendants(Xhtml + "table").Single(x => (string)x.Attribute("id") == "documenttable")
                .Element(Xhtml + "tbody").Elements(Xhtml + "tr").Single();
            // Name and year are joined as "Safety of machinery, 2010", the third cell is empty,
            // and the category name comes fourth.
            Assert.Equal(
                new[] { "Safety of machinery, 2010", "www.example.org/safety", "", "Standards" },
                documentRow.Elements(Xhtml + "td").Take(4).Select(x => x.Value));
            Assert.Equal("http://www.example.org/safety", (string)documentRow.Descendants(Xhtml + "a").Single().Attribute("href"));
            var imageRow = page.Descendants(Xhtml + "table").Single(x => (string)x.Attribute("id") == "imagetable")
                .Element(Xhtml + "tbody").Elements(Xhtml + "tr").Single();
            Assert.Contains("Guard of the press", imageRow.Value);
            string resources = Path.Combine(Path.GetDirectoryName(path), "Press_files");
            // Every image shown under the reference's name, in the image table and under the cited
            // requirement, must have its file copied into Press_files beside the page.
            Assert.All(
                page.Descendants(Xhtml + "img").Where(x => (string)x.Attribute("alt") == "Guard of the press"),
                x => Assert.True(File.Exists(Path.Combine(resources, Path.GetFileName((string)x.Attribute("src"))))));
            var assessment = page.Descendants(Xhtml + "table").Single(x => (string)x.Attribute("id") == "assessmenttable");
            Assert.Contains("Safety of machinery, 2010", assessment.Value);
            Assert.Contains(assessment.Descendants(Xhtml + "img"), x => (string)x.Attribute("alt") == "Guard of the press");
            Assert.True(File.Exists(Path.Combine(resources, "link.png")));
            Assert.True(File.Exists(Path.Combine(resources, "image.png")));
            // No merge field placeholder from the template may be left unfilled.
            Assert.DoesNotContain("{MergeField", page.Root.Value);
        }

        [Fact]
        public void WordReportHoldsTheDocumentTableAndTheImage()
        {
            string path = host.ReportPath("Press.docx");

            host.ReportService.ReportToWordProcessor(host.Project, "docx");

            using (var document = WordprocessingDocument.Open(path, false))
            {
                var body = document.MainDocumentPart.Document.Body;
                Assert.Contains("Safety of machinery, 2010", body.InnerText);
                Assert.Contains("Guard of the press", body.InnerText);
                Assert.DoesNotContain("MERGEFIELD", body.InnerXml);
                // The product image attached by ReportHost and the cited image together give at
                // least two image parts.
                Assert.True(document.MainDocumentPart.ImageParts.Count() >= 2);
            }
        }
    }
}
