/*
 * Exercises the references module on a project made from the shipped library: documents and images
 * are copied into the project folder, linked to requirements and categories, then saved and
 * reopened. The host supplies the container, the session, a working folder and a message service.
 * Each test sets that service's answer and reads back the messages it showed. The answer also
 * settles copy conflicts, and the last test runs the check-level change task to see references
 * move between a section and its extracts.
 */
namespace Valrozo.ReqMan.References.Tests
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using Unity;
    using Valrozo.Process;
    using Valrozo.ReqMan.Core.Wpf;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Infrastructure.Tests;
    using Valrozo.ReqMan.Model;
    using Valrozo.ReqMan.References.Model;
    using Valrozo.ReqMan.References.Repositories;
    using Valrozo.ReqMan.References.Wpf;
    using Xunit;

    public class ReferenceTests
    {
        private readonly ApplicationHost host = new ApplicationHost();
        private readonly IProject project;
        private readonly ReferenceUtilities utilities;

        public ReferenceTests()
        {
            // The module is constructed with the container before the project is made, and the
            // repositories used below are resolved from the project's service locator.
            new ReferencesModelModule(host.Container);
            project = host.New(host.ShippedLibrary, "Press");
            utilities = new ReferenceUtilities(host.Session, host.Messages);
        }

        private IReferenceItemRepository References
        {
            // Resolved from the session's current project on every read, so after host.Open it
            // returns the reopened project's repository rather than the one behind the project
            // field.
            get { return host.Session.CurrentProject.ProjectServiceLocator.GetInstance<IReferenceItemRepository>(); }
        }

        private string Picture(string name, int width, int height)
        {
            // Writes a blank PNG of the given pixel size into the host's folder and returns its
            // path, for tests that need a real image file.
            string path = Path.Combine(host.Folder, name);
            using (var image = new Bitmap(width, height))
            {
                image.Save(path, ImageFormat.Png);
            }

            return path;
        }

        [Fact]
        public void ReferencesAndCategoriesAreSavedWithTheProjectAndFoundBelowTheFolderItIsOpenedFrom()
        {
            string source = Path.Combine(host.Folder, "Manual.pdf");
            File.WriteAllText(source, "manual");
            var category = new ReferenceType { Id = "c1", Name = "Manuals" };
            project.ProjectServiceLocator.GetInstance<IReferenceTypeRepository>().GetAll().Add(category);
            var copy = utilities.CopyDocumentLocale(source);
            var reference = References.Create("s1", false);
            reference.Name = "Operating manual";
            reference.RelativeLocalPath = copy.RelativePath;
            reference.AbsoluteLocalPath = copy.AbsolutePath;
            reference.ReferenceType = category;
            References.GetAll().Add(reference);
            host.Save(project);

            string moved = Path.Combine(host.Folder, "Moved");
            // The whole project folder is moved before reopening. The asserted path
            // Moved/Documents/Manual.pdf shows that the absolute path is rebuilt from the stored
            // relative one, under the folder the project is opened from.
            Directory.Move(Path.GetDirectoryName(project.ProjectDataConnectionString), moved);
            var reopened = host.Open(Path.Combine(moved, Path.GetFileName(project.ProjectDataConnectionString)));

            var item = References.GetAll().Single();
            Assert.Equal("Operating manual", item.Name);
            Assert.False(item.IsImage);
            // Assert.Same checks that the reference is linked to the category instance loaded into
            // the repository, not to a separate object.
            Assert.Same(reopened.ProjectServiceLocator.GetInstance<IReferenceTypeRepository>().GetAll().Single(), item.ReferenceType);
            Assert.Equal("Manuals", item.ReferenceType.Name);
            Assert.Equal(new[] { "s1" }, item.RequirementReferences.Select(x => x.RefId));
            Assert.Equal(Path.Combine(moved, "Documents", "Manual.pdf"), item.AbsoluteLocalPath);
            Assert.Equal("manual", File.ReadAllText(item.AbsoluteLocalPath));
            Assert.Equal(reopened.ProjectServiceLocator.GetInstance<ITitleRepository>().GetFriendlyId("s1"), item.RequirementsDisplayText);
        }

        [Fact]
        public void DeletingACategoryInUseLeavesItsReferencesWithoutOneAndTheProjectSaves()
        {
            var categories = project.ProjectServiceLocator.GetInstance<IReferenceTypeRepository>().GetAll();
            var category = new ReferenceType { Id = "c1", Name = "Manuals" };
            categories.Add(category);
            var reference = References.Create(null, false);
            reference.ReferenceType = category;
            References.GetAll().Add(reference);

            // The category is removed while a reference still points to it; saving and reopening
            // must still work and leave the reference with no category.
            categories.Remove(category);
            host.Save(project);
            host.Open(project.ProjectDataConnectionString);

            Assert.Null(References.GetAll().Single().ReferenceType);
        }

        [Fact]
        public void ImageIsCopiedIntoTheProjectShrunkToTheMaximumSize()
        {
            // A 640 by 480 picture with a maximum of 100 has its longer side scaled to 100 and the
            // other side by the same ratio: 480 * 100 / 640 = 75.
            var copy = utilities.CopyImageLocale(Picture("press.png", 640, 480), 100, true);

            Assert.Equal(Path.Combine("Images", "press.png"), copy.RelativePath);
            using (var image = Image.FromFile(copy.AbsolutePath))
            {
                Assert.Equal(new Size(100, 75), image.Size);
            }
        }

        [Fact]
        public void AFileOfTheSameNameIsReplacedOnYesAndOtherwiseKeptBesideANumberedCopy()
        {
            string source = Picture("press.png", 64, 48);
            // No file of that name exists yet, so this copy asks nothing.
            var first = utilities.CopyImageLocale(source, 0, false);

            // With No, each later copy gets the next free number in brackets; with Yes, the
            // existing press.png is overwritten. The three conflicting copies account for the
            // three questions shown.
            host.Messages.Answer = CustomDialogResults.No;
            var second = utilities.CopyImageLocale(source, 0, false);
            var third = utilities.CopyImageLocale(source, 0, false);
            host.Messages.Answer = CustomDialogResults.Yes;
            var replaced = utilities.CopyImageLocale(source, 0, false);

            Assert.Equal(
                new[] { "press.png", "press(1).png", "press(2).png", "press.png" },
                new[] { first, second, third, replaced }.Select(x => Path.GetFileName(x.AbsolutePath)));
            Assert.Equal(3, host.Messages.Shown.Count);
        }

        [Fact]
        public void ANumberWrittenWithALeadingZeroIsCountedOnInTheCopysName()
        {
            string source = Picture("press(01).png", 64, 48);
            // The first copy keeps the name press(01).png. On the conflict, the bracketed 01 is
            // read as 1, so the new copy is named press(2).png.
            utilities.CopyImageLocale(source, 0, false);

            host.Messages.Answer = CustomDialogResults.No;
            var copy = utilities.CopyImageLocale(source, 0, false);

            Assert.Equal("press(2).png", Path.GetFileName(copy.AbsolutePath));
        }

        [Fact]
        public void ASortedListReportsASourceChangeSoThatAListenerSeesTheSortedOrder()
        {
            var source = new ObservableCollection<string> { "b", "c" };
            var sorted = new SortedLookupList<string>(source, items => items.OrderBy(x => x));
            var changes = new List<NotifyCollectionChangedEventArgs>();
            sorted.CollectionChanged += (sender, e) => changes.Add(e);

            // The new item sits last in the source but first in the sorted list. The one change
            // raised must be either a Reset or an index pointing to where "a" sits in sorted
            // order.
            source.Add("a");

            var change = changes.Single();
            Assert.True(change.Action == NotifyCollectionChangedAction.Reset
                || sorted.ElementAt(change.NewStartingIndex) == "a");
        }

        [Fact]
        public void OpeningAFileThatIsGoneIsReportedToTheUser()
        {
            string missing = Path.Combine(host.Folder, "Documents", "Gone.pdf");

            // The file was never created, so Launch reports the full missing path instead of
            // opening anything.
            utilities.Launch(missing, true);

            Assert.Equal(new[] { string.Format("The file '{0}' cannot be opened: it does not exist.", missing) }, host.Messages.Shown);
        }

        [Fact]
        public void ReferencesMoveWithTheCheckLevelOfTheirSectionAfterTheUserAgrees()
        {
            var section = project.ProjectServiceLocator.GetInstance<IRequirementRepository>().GetRequirement("s1");
            var extracts = section.ExtractChildItems.Select(x => x.Id).ToArray();
            var reference = References.Create("s1", true);
            References.GetAll().Add(reference);
            var tasks = host.Container.Resolve<ITaskManager>();
            // Yes answers every question the task asks on both level changes, and four are asked
            // in all.
            host.Messages.Answer = CustomDialogResults.Yes;

            tasks.Run(ChangeCheckLevelTasks.ChangeCheckLevelOfSection, section, SectionCheckLevel.Level2);

            // Guards the next assertion, which would also pass if the section had no extracts at
            // all.
            Assert.NotEmpty(extracts);
            Assert.Equal(extracts, reference.RequirementReferences.Select(x => x.RefId));
            // At Level2 the reference points to each extract of s1 and no longer to s1 itself;
            // going back to Level1 returns it to s1.
            Assert.False(References.HasReferenceItemForRequirement("s1"));

            tasks.Run(ChangeCheckLevelTasks.ChangeCheckLevelOfSection, section, SectionCheckLevel.Level1);

            Assert.Equal(new[] { "s1" }, reference.RequirementReferences.Select(x => x.RefId));
            Assert.Equal(4, host.Messages.Shown.Count);
        }
    }
}
