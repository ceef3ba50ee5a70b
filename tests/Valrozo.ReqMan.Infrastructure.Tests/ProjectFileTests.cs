/*
 * Drives project files through the host: create and reopen, save and save-as, conversion of a
 * hand-built version-one file, opening from the command line, copy numbering and the recent-files
 * list. WriteVersionOneProject writes the old format directly, so the conversion tests start from
 * a file the current code doesn't produce.
 */
namespace Valrozo.ReqMan.Infrastructure.Tests
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Valrozo.Infrastructure;
    using Unity;
    using Valrozo.ReqMan.Model;
    using Valrozo.Serialization.Xml;
    using Xunit;

    public class ProjectFileTests
    {
        private readonly ApplicationHost host = new ApplicationHost();

        [Fact]
        public void NewProjectFromTheShippedLibraryOpensAgain()
        {
            var path = host.New(host.ShippedLibrary, "Press").ProjectDataConnectionString;

            var opened = host.Open(path);

            Assert.NotNull(opened);
            Assert.Equal(host.ShippedLibrary.Id, opened.ChecklistInfo.Id);
            // No message at all, not even a version or conversion notice.
            Assert.Empty(host.Messages.Shown);
        }

        [Fact]
        public void SaveAndSaveAsKeepTheVerdicts()
        {
            var project = host.New(host.ShippedLibrary, "Press");
            var path = project.ProjectDataConnectionString;
            project.ProjectServiceLocator.GetInstance<IRequirementRepository>().GetRequirement("q1")
                .Add(new Verdict { Value = VerdictValue.No, Description = "No plate" });
            host.Save(project);
            // A save-as makes the new folder and points the connection string at it before Save,
            // so the same in-memory project is written to two files.
            var saveAs = ProjectFileInfo.FromLocationAndProjectName(host.Folder, "Press copy");
            saveAs.CreateDirectory();
            project.ProjectDataConnectionString = saveAs.FilePath;
            host.Save(project);

            // Both files must hold the verdict, which shows that the second save wrote a full copy
            // and left the first intact.
            foreach (var file in new[] { path, saveAs.FilePath })
            {
                var verdict = host.Open(file).ProjectServiceLocator.GetInstance<IRequirementRepository>()
                    .GetRequirement("q1").Verdicts.Single();
                Assert.Equal(VerdictValue.No, verdict.Value);
                Assert.Equal("No plate", verdict.Description);
            }
        }

        [Fact]
        public void VersionOneFileIsConvertedIntoItsProjectFolderAfterABackup()
        {
            var path = Path.Combine(host.Folder, "Old.rpf");
            WriteVersionOneProject(path);

            // With Answer left at OK, opening a version-one file converts it into Old/Old.rpf,
            // leaves Old.rpf.backup and removes the original.
            var project = host.Open(path);

            Assert.NotNull(project);
            Assert.Equal(Path.Combine(host.Folder, "Old", "Old.rpf"), project.ProjectDataConnectionString);
            Assert.True(File.Exists(path + ".backup"));
            Assert.False(File.Exists(path));
            var verdict = project.ProjectServiceLocator.GetInstance<IRequirementRepository>()
                .GetRequirement("q1").Verdicts.Single();
            Assert.Equal(VerdictValue.No, verdict.Value);
            Assert.Contains(VersioningService.SavedWithPreviousVersionOfApplicationMessage, host.Messages.Shown);
        }

        [Fact]
        public void ConversionCancelledByTheUserLeavesTheFileAlone()
        {
            var path = Path.Combine(host.Folder, "Old.rpf");
            WriteVersionOneProject(path);
            // Cancel answers the conversion question, so Open returns null with no backup written
            // and the original kept.
            host.Messages.Answer = CustomDialogResults.Cancel;

            Assert.Null(host.Open(path));
            Assert.True(File.Exists(path));
            Assert.False(File.Exists(path + ".backup"));
        }

        [Fact]
        public void CommandLineOpensTheNamedFile()
        {
            var path = host.New(host.ShippedLibrary, "Press").ProjectDataConnectionString;
            // Cleared so the assertion below shows that the command line made the project current,
            // not New.
            host.Session.CurrentProject = null;
            var processor = new CommandLineArgumentsProcessor(
                new CommandLineArgumentsParser(new[] { "-action=open", "-file=" + path }), file => host.Open(file));
            string error = null;
            processor.CommandLineError += (sender, e) => error = e.ErrorMessage;

            processor.ExecuteCommandLineCommands();

            Assert.Null(error);
            Assert.Equal(path, host.Session.CurrentProject.ProjectDataConnectionString);
        }

        /// <summary>
        /// The rows are: no file, a -file flag with no value, a file that does not exist, and an
        /// action other than open on a real file. Any {0} is replaced by the project path.
        /// </summary>
        [Theory]
        [InlineData("-action=open")]
        [InlineData("-action=open", "-file")]
        [InlineData("-action=open", "-file=missing.rpf")]
        [InlineData("-action=print", "-file={0}")]
        public void BrokenCommandLineReportsAnErrorAndOpensNothing(params string[] arguments)
        {
            var path = host.New(host.ShippedLibrary, "Press").ProjectDataConnectionString;
            var processor = new CommandLineArgumentsProcessor(
                new CommandLineArgumentsParser(arguments.Select(x => string.Format(x, path)).ToArray()),
                file => Assert.True(false, "opened " + file));
            string error = null;
            processor.CommandLineError += (sender, e) => error = e.ErrorMessage;

            processor.ExecuteCommandLineCommands();

            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void CommandLineValueAfterASpaceIsTheWholePath()
        {
            // A name and its value given as separate arguments are paired, and the path comes back
            // whole.
            var parser = new CommandLineArgumentsParser(new[] { "-action", "open", "-file", @"C:\Projects\Press.rpf" });

            Assert.Equal("open", parser["action"]);
            Assert.Equal(@"C:\Projects\Press.rpf", parser["file"]);
        }

        [Fact]
        public void CopyOfAProjectNumberedWithALeadingZeroGetsTheNextNumber()
        {
            var existing = ProjectFileInfo.FromLocationAndProjectName(host.Folder, "Press(03)");
            existing.CreateDirectory();

            // Press(03) reads as number 3, so the next name is Press(4), without the leading zero.
            Assert.Equal("Press(4)", ProjectFileInfo.FromExisting(existing).DirectoryName);
        }

        [Fact]
        public void RecentFilesListTheLastOpenedFirstAndSurviveARestart()
        {
            var first = host.New(host.ShippedLibrary, "First").ProjectDataConnectionString;
            var second = host.New(host.ShippedLibrary, "Second").ProjectDataConnectionString;
            // New adds First, then Second; opening First again moves it back to the top.
            host.Open(first);

            var service = host.Container.Resolve<RecentUsedFilesService>();
            // A new service over the same stored list stands for a restart.
            var restarted = new RecentUsedFilesService(new RecentUsedFilesAppDataRepository(PathHelper.RecentUsedFilesPath), 10);

            // Only the first two entries are checked, since the list can hold more.
            Assert.Equal(new[] { first, second }, service.RecentUsedFiles.Take(2).Select(x => x.FilePath));
            Assert.Equal(new[] { first, second }, restarted.RecentUsedFiles.Take(2).Select(x => x.FilePath));
        }

        /// <summary>
        /// A project file of the first format: parts under the 2009 schema, no report options.
        /// </summary>
        private static void WriteVersionOneProject(string path)
        {
            // Parts under the older schema. The verdict value N comes back as VerdictValue.No
            // after conversion, as the conversion test checks.
            var store = new ZipPackageDataStore("content", "http://schemas.valrozo.com/reqman/2009") { FileName = path };
            store.OpenForWriting();
            store.SaveDocument(new XDocument(new XElement("ApplicationInfo",
                new XElement("ApplicationId", ApplicationHost.ApplicationId),
                new XElement("ProjectVersionNumber", 1))), "applicationinfo");
            store.SaveDocument(new XDocument(new XElement("UsedLibraries")), "usedlibrariesinfo");
            store.SaveDocument(new XDocument(new XElement("Requirements",
                new XElement("Requirement", new XAttribute("id", "q1"),
                    new XElement("Verdict", new XElement("Value", "N"), new XElement("Description", "No plate"))))),
                "requirementsdocument");
            store.SaveDocument(new XDocument(new XElement("ProductInformation",
                new XElement("Id", "c1"),
                new XElement("Manufacturer", new XElement("Id", "m1"), new XElement("BusinessName", "Maker")),
                new XElement("Product", new XElement("Id", "p1"), new XElement("ProductName", "Press")))),
                "productunformation");
            // Closing finishes the package before a test opens it.
            store.Close();
        }
    }
}
