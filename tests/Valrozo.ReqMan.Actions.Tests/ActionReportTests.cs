/*
 * Builds a report host with the actions model and module loaded, then writes the XHTML and Word
 * reports and reads them back to find the action. The constructor's order matters. The model
 * module and the global service locator are set up before ActionModule2 initializes, and the test
 * action is added only after the project has been saved and reopened. Each test gets its own host,
 * which is released through IDisposable.
 */
namespace Valrozo.ReqMan.Actions.Tests
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using DocumentFormat.OpenXml.Packaging;
    using CommonServiceLocator;
    using Microsoft.Practices.Prism.Regions;
    using Unity;
    using Valrozo.ReqMan.Actions.Model;
    using Valrozo.ReqMan.Actions.Wpf;
    using Valrozo.ReqMan.Reporting.Tests;
    using Xunit;

    /// <summary>
    /// The reports of a project with the actions module loaded as the program loads it.
    /// </summary>
    public class ActionReportTests : IDisposable
    {
        /// <summary>
        /// XHTML elements live in this namespace, so every element lookup must qualify its name
        /// with it or it finds nothing.
        /// </summary>
        private static readonly XNamespace Xhtml = "http://www.w3.org/1999/xhtml";
        private readonly ReportHost host = new ReportHost();

        public ActionReportTests()
        {
            var container = host.Application.Container;
            new ActionModelModule(container);
            // SetLocatorProvider is process-wide, so any code asking the static ServiceLocator
            // resolves from this test's container.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(container));
            // The module gets a region manager whose Regions is null, so any region lookup during
            // Initialize would find nothing.
            new ActionModule2(container, new RegionManagerWithoutRegions()).Initialize();
            // The project made before the module was loaded is opened again, as a saved project is.
            host.Application.Save(host.Project);
            host.Project = host.Application.Open(host.Project.ProjectDataConnectionString);
            // The action is added after reopening, so it goes into the repositories of the project
            // the reports are made from.
            ActionRepositoryTests.AddAction(host.Project.ProjectServiceLocator, "s1", "Fit a guard", "High", "Ann Smith");
        }

        public void Dispose()
        {
            host.Dispose();
        }

        [Fact]
        public void WebPageHasTheActionTableAndTheActionUnderItsRequirement()
        {
            string path = host.ReportPath("Press.xhtml");
            host.ReportService.ReportToXhtml(host.Project);

            var page = XDocument.Load(path);

            // Single throws unless exactly one table has this id, so a missing or duplicated
            // action table fails here.
            var table = page.Descendants(Xhtml + "table").Single(element => (string)element.Attribute("id") == "actiontable");
            var cells = table.Element(Xhtml + "tbody").Elements(Xhtml + "tr").Single().Elements(Xhtml + "td").Select(cell => cell.Value).ToArray();
            // The cells run in order: No, then the description, the priority title, the person's
            // full name and the requirement number 1.
            Assert.Equal(new[] { "No", "Fit a guard", "High", "Ann Smith", "1" }, cells);
            var assessment = page.Descendants(Xhtml + "table").Single(element => (string)element.Attribute("id") == "assessmenttable");
            // The requirement's entry in the assessment table carries an image ending in
            // action.png and the action's text.
            Assert.Contains(assessment.Descendants(Xhtml + "img"), image => ((string)image.Attribute("src")).EndsWith("action.png"));
            Assert.Contains("Fit a guard", assessment.Value);
        }

        [Fact]
        public void WordDocumentHasTheActionTableUnlessItsBlockIsLeftOut()
        {
            string path = host.ReportPath("Press.docx");
            host.ReportService.ReportToWordProcessor(host.Project, "docx");
            host.SelectBlock("ActionListTable", false);
            // The second ReportPath call names the file for the report made after the action table
            // block is turned off.
            string without = host.ReportPath("Press without actions.docx");
            host.ReportService.ReportToWordProcessor(host.Project, "docx");

            using (var document = WordprocessingDocument.Open(path, false))
            {
                var rows = document.MainDocumentPart.Document.Body.Descendants<DocumentFormat.OpenXml.Wordprocessing.TableRow>();
                // InnerText joins a row's cell texts with nothing between them, hence the
                // run-together string.
                Assert.Contains(rows, row => row.InnerText == "NoFit a guardHighAnn Smith1");
            }

            using (var document = WordprocessingDocument.Open(without, false))
            {
                // The test takes the absence of "Assigned to" anywhere in the body as proof that
                // the action table was left out.
                Assert.DoesNotContain("Assigned to", document.MainDocumentPart.Document.Body.InnerText);
            }
        }

        /// <summary>
        /// Gives ActionModule2 a region manager with no regions, since Regions always returns null.
        /// </summary>
        private sealed class RegionManagerWithoutRegions : IRegionManager
        {
            public RegionCollection Regions
            {
                get { return null; }
            }
        }
    }
}
