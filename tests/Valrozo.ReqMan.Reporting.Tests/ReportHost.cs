/*
 * Sets up reporting for a test: an application host with the reporting module, a project from the
 * shipped library with a product name, manufacturer and product image, and doubles for the save
 * and print dialogs. Tests choose report paths by setting the save double's answer. ReportService
 * and ReportOptions are read from whichever project is current in Project. Templates are copied
 * into the user's templates folder only when none exists, and Dispose removes only what was
 * created.
 */
namespace Valrozo.ReqMan.Reporting.Tests
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.IO;
    using System.Linq;
    using Unity;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Infrastructure.Tests;
    using Valrozo.ReqMan.Model;

    /// <summary>
    /// The application's container with the reporting module as the program loads it, a project
    /// made from the shipped library with a product, and the save dialog answered by the test.
    /// The report templates are the user's own templates here: the application's are looked for
    /// beside the test runner.
    /// </summary>
    internal sealed class ReportHost : IDisposable
    {
        private readonly string createdTemplatesFolder;

        public ReportHost()
        {
            Application = new ApplicationHost();
            // Registered before the module is constructed; every later resolve of these interfaces
            // returns these two instances.
            Application.Container.RegisterInstance<ISaveFileService>(SaveFile);
            Application.Container.RegisterInstance<IPrintDialogService>(PrintDialog);
            new ReportingModule(Application.Container);

            // Done before the project is made, so the templates are in place for every report the
            // tests run.
            createdTemplatesFolder = CopyTemplatesToCustomTemplatesFolder();

            Project = Application.New(Application.ShippedLibrary, "Press");
            var context = Project.ProjectServiceLocator.GetInstance<IAssessmentContextRepository>().GetAssessmentContext();
            context.Product.ProductName = "Press brake PB 200";
            context.Manufacturer.BusinessName = "Bending Works Ltd";
            string imagePath = Path.Combine(Application.Folder, "press.png");
            using (var image = new Bitmap(640, 480))
            {
                image.Save(imagePath, ImageFormat.Png);
            }

            // The blank 640 by 480 PNG is attached as the product image, which the web export
            // writes with a thumbnail.
            context.Product.ProductImage = Project.ProjectServiceLocator.GetInstance<IAssessmentContextRepository>().CreateNewAttachedFileInfo(imagePath);
        }

        public ApplicationHost Application { get; private set; }

        public IProject Project { get; set; }

        public SaveFileAnswers SaveFile { get; } = new SaveFileAnswers();

        public PrintDialogAnswers PrintDialog { get; } = new PrintDialogAnswers();

        public ReportService ReportService
        {
            // Resolved on each read from the current Project, so after a test reassigns Project
            // these follow the reopened one.
            get { return Project.ProjectServiceLocator.GetInstance<ReportService>(); }
        }

        public ReportOptions ReportOptions
        {
            get { return Project.ProjectServiceLocator.GetInstance<IReportOptionsRepository>().GetReportOptions(); }
        }

        public string ReportPath(string fileName)
        {
            // The next save dialog returns this path, and its Reports folder is created so the
            // report can be written there.
            SaveFile.Answer = Path.Combine(Application.Folder, "Reports", fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile.Answer));
            return SaveFile.Answer;
        }

        public void SelectBlock(string fieldName, bool selected)
        {
            ReportOptions.OptionalBlocks.Single(block => block.FieldName == fieldName).Selected = selected;
        }

        public void Dispose()
        {
            if (createdTemplatesFolder != null)
            {
                // Null means the user's folder already existed, so nothing is deleted; otherwise
                // the whole created folder goes, along with the copied templates.
                Directory.Delete(createdTemplatesFolder, true);
            }
        }

        /// <summary>
        /// Returns the folder it created, or null where the user's templates folder existed.
        /// </summary>
        private static string CopyTemplatesToCustomTemplatesFolder()
        {
            string applicationFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ReqWorks 4.0");
            string templates = Path.Combine(applicationFolder, "Templates");
            if (Directory.Exists(templates))
            {
                return null;
            }

            // Picks the topmost folder this call creates: the templates folder when the
            // application folder exists, otherwise the application folder itself. Dispose
            // therefore removes nothing the user already had.
            string created = Directory.Exists(applicationFolder) ? templates : applicationFolder;

            string shipped = Path.Combine(Path.GetDirectoryName(typeof(ReportService).Assembly.Location), "templates");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                // The shipped path and its separator are cut off to keep the relative layout, so
                // shipped/xhtml/a.xhtml becomes Templates/xhtml/a.xhtml.
                string target = Path.Combine(templates, file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            return created;
        }

        internal sealed class SaveFileAnswers : ISaveFileService
        {
            public string Answer { get; set; }

            public string FileName { get; set; }

            public string Filter { get; set; }

            public string InitialDirectory { get; set; }

            public bool? ShowDialog()
            {
                // The answer becomes the chosen file name, and a null answer counts as cancelling
                // and returns false.
                FileName = Answer;
                return Answer != null;
            }
        }

        internal sealed class PrintDialogAnswers : IPrintDialogService
        {
            public PrintDocument Previewed { get; private set; }

            public object PrinterSettings
            {
                get { return new PrinterSettings(); }
            }

            public bool ShowPrintDialog()
            {
                // Always reports the print dialog as cancelled.
                return false;
            }

            public void ShowPreviewWindow(PrintDocument document)
            {
                // Keeps the document so a test can check that a preview was shown.
                Previewed = document;
            }
        }
    }
}
