/*
 * Checks the application-wide services of a fresh host: the catalogue built from the shipped Data
 * folder, settings written and read back, version checks that refuse a project file, conversion
 * with no suitable converter, and MIME lookup by file name. The refusals are provoked by rewriting
 * one attribute inside a saved project file through the zip package store.
 */
namespace Valrozo.ReqMan.Infrastructure.Tests
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Unity;
    using Valrozo.ReqMan.Model;
    using Xunit;

    public class ApplicationServicesTests
    {
        private readonly ApplicationHost host = new ApplicationHost();

        [Fact]
        public void CatalogueListsTheLibraryShippedInTheDataFolder()
        {
            var entry = host.ShippedLibrary;

            Assert.Equal("1ee9ed28-4122-478d-95c3-42ac6d27ce37", entry.Id);
            Assert.Equal(1, entry.Version);
            Assert.Equal("en", entry.Language);
            Assert.Equal("Sample checklist", entry.DisplayName);
            Assert.NotEmpty(entry.Image);
            // GuidePath points into the real shipped folder, which shows that the host's
            // file-system mapping took effect.
            Assert.Equal(Path.Combine(ApplicationHost.ShippedDataFolder, "Sample.checklisthelp"), entry.GuidePath);
        }

        [Fact]
        public void SettingsAreWrittenAndReadBack()
        {
            // Values are saved through one resolved instance and checked through later Resolve
            // calls, not through the instances that saved them.
            var language = host.Container.Resolve<LanguageSettings>();
            language.GuiLanguage = "nl";
            language.Save();
            var display = host.Container.Resolve<DisplaySettings>();
            display.FullscreenAtStart = true;
            display.Save();
            var images = host.Container.Resolve<ImagesSettings>();
            images.MaxImageSize = 640;
            images.DoResizeImages = true;
            images.Save();
            var performance = host.Container.Resolve<PerformanceSettings>();
            performance.ForceSoftwareRendering = true;
            performance.Save();
            // The name is saved through the session's UserInfo and read back as UserInfoSettings,
            // so both reach the same stored value.
            host.Session.UserInfo.UserName = "Anna";
            host.Session.UserInfo.Save();

            Assert.Equal("nl", host.Container.Resolve<LanguageSettings>().GuiLanguage);
            Assert.True(host.Container.Resolve<DisplaySettings>().FullscreenAtStart);
            Assert.Equal(640, host.Container.Resolve<ImagesSettings>().MaxImageSize);
            Assert.True(host.Container.Resolve<ImagesSettings>().DoResizeImages);
            Assert.True(host.Container.Resolve<PerformanceSettings>().ForceSoftwareRendering);
            Assert.Equal("Anna", host.Container.Resolve<UserInfoSettings>().UserName);
        }

        /// <summary>
        /// Each row breaks one attribute in one part. Only the first element carrying that
        /// attribute, in document order, gets the new value.
        /// </summary>
        [Theory]
        [InlineData("ApplicationInformation", "applicationId", "another", "InvalidApplicationMessage")]
        [InlineData("ApplicationInformation", "projectFileVersionNumber", "5", "SavedWithNewerVersionOfApplicationMessage")]
        [InlineData("Libraries", "id", "another", "InvalidLibraryMessage")]
        [InlineData("Libraries", "version", "2", "SavedWithIncompatibleVersionOfLibraryMessage")]
        public void FileOfAnotherApplicationNewerVersionOrMissingLibraryDoesNotOpen(string part, string attribute, string value, string message)
        {
            var path = host.New(host.ShippedLibrary, "Press").ProjectDataConnectionString;
            var store = new ProjectZipPackageDataStore("content", "http://schemas.valrozo.com") { FileName = path };
            store.OpenForWriting();
            var document = store.LoadDocument(part);
            document.Descendants().First(x => x.Attribute(attribute) != null).SetAttributeValue(attribute, value);
            store.SaveDocument(document, part);
            // Closing the store before Open leaves the file holding the rewritten part.
            store.Close();

            Assert.Null(host.Open(path));
            // The expected text comes from the static message property named in the row. It is
            // formatted with the library's display name and a version: the changed value for the
            // library-version row, 1 otherwise. For example,
            // SavedWithIncompatibleVersionOfLibraryMessage gets Sample checklist and 2.
            var expected = (string)typeof(VersioningService).GetProperty(message).GetValue(null);
            // Single also asserts that exactly one message was shown.
            Assert.Equal(string.Format(expected, "Sample checklist", attribute == "version" ? value : "1"), host.Messages.Shown.Single());
        }

        [Fact]
        public void ConversionStopsWhereNoConverterTakesTheVersion()
        {
            var path = host.New(host.ShippedLibrary, "Press").ProjectDataConnectionString;
            var conversionService = host.Container.Resolve<IConversionService>();

            // No converter takes version 0, yet a .backup copy is left and a failure message is
            // shown.
            var result = conversionService.Convert(path, 0, 4);

            Assert.False(result.Success);
            Assert.True(File.Exists(path + ".backup"));
            Assert.Contains("Unable to convert project file.", host.Messages.Shown.Last());
        }

        [Fact]
        public void FileWithoutExtensionHasTheUnknownType()
        {
            // Compared by reference, so a name without an extension yields the shared Unknown
            // instance.
            Assert.Same(Mime.Unknown, Mime.FromFileName("Manual"));
        }
    }
}
