/*
 * Checks that edits made through the product, manufacturer and report-options view models are
 * written into the project, so that a save and a reopen bring them back. It also checks that the
 * legal-notices view model exposes the shipped licence texts and reports through the message
 * service when the PDF can't be opened. Each test builds its own ApplicationHost, so the
 * container, session and project folder are fresh every time.
 */
namespace Valrozo.ReqMan.Core.Wpf.Tests
{
    using System.Linq;
    using Microsoft.Practices.Prism.Events;
    using Unity;
    using Valrozo.ReqMan.Core.Wpf.Views;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Infrastructure.Tests;
    using Valrozo.ReqMan.Model;
    using Valrozo.ReqMan.Reporting;
    using Xunit;

    public class ProjectInformationTests
    {
        private readonly ApplicationHost host = new ApplicationHost();

        [Fact]
        public void ProductManufacturerAndReportOptionsAreSavedWithTheProject()
        {
            // Constructing the module fills the host container with its registrations, and the
            // instance itself is not kept.
            new ReportingModule(host.Container);
            var project = host.New(host.ShippedLibrary, "Press");
            var product = new ProductViewModel(host.Session);
            var manufacturer = new ManufacturerViewModel(host.Session);
            var reportOptions = new ReportOptionsViewModel(host.Container.Resolve<IEventAggregator>(), host.Session);

            product.Product.ProductName = "Press 200";
            manufacturer.BusinessName = "Example Presses";
            reportOptions.Options.ReportTitle = "Press 200 assessment";
            reportOptions.OptionalBlocks.First(block => block.FieldName == "Introduction").Selected = false;
            host.Save(project);
            // After the reopen, NotSame confirms that the session holds the project newly loaded
            // from disk. The asserts then read through the view models that were built before the
            // save.
            host.Open(project.ProjectDataConnectionString);

            Assert.NotSame(project, host.Session.CurrentProject);
            Assert.Equal("Press 200", product.Product.ProductName);
            Assert.Equal("Example Presses", manufacturer.BusinessName);
            Assert.Equal("Press 200 assessment", reportOptions.Options.ReportTitle);
            Assert.False(reportOptions.OptionalBlocks.First(block => block.FieldName == "Introduction").Selected);
        }

        [Fact]
        public void LegalNoticesShowTheShippedTextsAndReportAMissingPdf()
        {
            var legalNotices = new LegalNoticesViewModel(host.Messages);

            Assert.Contains("<h1>Licence agreement</h1>", legalNotices.Eula);
            Assert.Contains("<h1>Third-party licences</h1>", legalNotices.ThirdPartyLicenses);

            // The test expects the PDF not to be found, so the command ends in exactly one error
            // text, captured by MessageBoxAnswers.
            legalNotices.ShowAsPdfCommand.Execute();
            Assert.Equal(new[] { "The file can not be opened." }, host.Messages.Shown);
        }
    }
}
