/*
 * Round-trips registered item types through a DataContext over a zip package file, plain and
 * encrypted, and over an in-memory store. CreateDataLayer registers one serializer per type, and
 * OpenContext makes a context over the test's file and loads it. Each test builds, commits,
 * reopens and then checks object identity, content and the package's parts. Every instance gets
 * its own temporary file name, which Dispose deletes.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using Xunit;

namespace Valrozo.Serialization.Xml.Tests
{
    public class DataContextTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps tests from sharing a package file.
        /// </summary>
        private readonly string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");

        private static DataLayer CreateDataLayer()
        {
            var dataLayer = new DataLayer();
            dataLayer.Register<Person, PersonSerializer>();
            dataLayer.Register<Team, TeamSerializer>();
            dataLayer.Register<TextNote, TextNoteSerializer>();
            dataLayer.Register<LinkNote, LinkNoteSerializer>();
            dataLayer.Register<Board, BoardSerializer>();
            dataLayer.Register<Settings, SettingsSerializer>();
            return dataLayer;
        }

        /// <summary>
        /// Without a crypto service the package is written in plain text; the first call in each
        /// test loads from a path where nothing has been written yet.
        /// </summary>
        private DataContext OpenContext(IDataLayer dataLayer, ICryptoService cryptoService = null)
        {
            var context = new DataContext(dataLayer, new ZipPackageDataStore { FileName = fileName, CryptoService = cryptoService });
            context.Load();
            return context;
        }

        private static void FillProject(DataContext context)
        {
            var ann = new Person { Id = "p1", Name = "Ann" };
            // A person who is their own mentor checks that a self-reference comes back as the same
            // instance.
            ann.Mentor = ann;
            context.GetRootSet<Person>().Add(ann);
            context.GetRootSet<Person>().Add(new Person { Id = "p2", Name = "Bob" });
            // The team's leader is a person already in the Person root set; a leader outside it
            // makes Commit fail, as Commit_FailsWhenAReferencedItemIsNotInItsRootSet shows.
            context.GetRootSet<Team>().Add(new Team { Id = "t1", Leader = ann });
            var board = new Board { Title = "Plan" };
            board.Notes.Add(new TextNote { Text = "first" });
            // The note list holds two different derived types, each read back through its own
            // serializer.
            board.Notes.Add(new LinkNote { Target = "http://example.org" });
            context.GetRootSet<Board>().Add(board);
            context.SetSingleton(new Settings { Theme = "dark", MaxItems = 7 });
        }

        [Fact]
        public void ProjectData_RoundTripsThroughAZipPackage()
        {
            var dataLayer = CreateDataLayer();
            var context = OpenContext(dataLayer);
            FillProject(context);
            context.Commit();

            context = OpenContext(dataLayer);
            var persons = context.GetRootSet<Person>();
            Assert.Equal(new[] { "Ann", "Bob" }, persons.Select(x => x.Name));
            // Assert.Same checks that references resolve to the loaded instances rather than to
            // copies.
            Assert.Same(persons[0], context.GetRootSet<Team>().Single().Leader);
            Assert.Same(persons[0], persons[0].Mentor);
            var board = context.GetRootSet<Board>().Single();
            Assert.Equal("Plan", board.Title);
            Assert.Equal("first", ((TextNote)board.Notes[0]).Text);
            Assert.Equal("http://example.org", ((LinkNote)board.Notes[1]).Target);
            var settings = context.GetSingleton<Settings>();
            Assert.Equal("dark", settings.Theme);
            Assert.Equal(7, settings.MaxItems);

            // Root sets remove by id, and removing an existing id returns true.
            Assert.True(persons.Remove("p2"));
            persons[0].Name = "Anna";
            context.Commit();

            context = OpenContext(dataLayer);
            Assert.Equal(new[] { "Anna" }, context.GetRootSet<Person>().Select(x => x.Name));
            using (var package = Package.Open(fileName, FileMode.Open, FileAccess.Read))
            {
                // One part per resource, however often it is written.
                Assert.Equal(
                    new[] { "/content/Board.xml", "/content/Person.xml", "/content/Settings.xml", "/content/Team.xml" },
                    package.GetParts().Select(x => x.Uri.OriginalString).Where(x => x.StartsWith("/content/")).OrderBy(x => x));
            }
        }

        [Fact]
        public void ContentWithoutAValue_IsSavedAndReadBackEmpty()
        {
            var dataLayer = CreateDataLayer();
            var context = OpenContext(dataLayer);
            var board = new Board { Title = "Plan" };
            // A note whose Text was never set must be saved and read back as null.
            board.Notes.Add(new TextNote());
            context.GetRootSet<Board>().Add(board);
            context.Commit();

            context = OpenContext(dataLayer);
            Assert.Null(((TextNote)context.GetRootSet<Board>().Single().Notes.Single()).Text);
        }

        [Fact]
        public void EncryptedPackage_RoundTripsAndHoldsNoPlainText()
        {
            var dataLayer = CreateDataLayer();
            // The reopened context is given a crypto service built from the same key and IV
            // arguments.
            var context = OpenContext(dataLayer, new CryptoService("project key", "project iv"));
            FillProject(context);
            context.Commit();

            using (var package = Package.Open(fileName, FileMode.Open, FileAccess.Read))
            using (var reader = new StreamReader(package.GetPart(new Uri("/content/Person.xml", UriKind.Relative)).GetStream()))
            {
                // The stored Person part must not contain the first person's name as plain text.
                Assert.DoesNotContain("Ann", reader.ReadToEnd());
            }

            context = OpenContext(dataLayer, new CryptoService("project key", "project iv"));
            Assert.Equal(new[] { "Ann", "Bob" }, context.GetRootSet<Person>().Select(x => x.Name));
        }

        [Fact]
        public void Commit_FailsWhenAReferencedItemIsNotInItsRootSet()
        {
            var context = OpenContext(CreateDataLayer());
            // The leader is a person that was never added to the Person root set.
            context.GetRootSet<Team>().Add(new Team { Id = "t1", Leader = new Person { Id = "p9", Name = "Nobody" } });

            var exception = Assert.Throws<SerializationException>(() => context.Commit());
            // The exception message names the missing item's id.
            Assert.Contains("p9", exception.Message);
        }

        [Fact]
        public void InMemoryStore_TakesASecondCommit()
        {
            // In-memory store: the context is used without a Load, and a second commit must
            // replace the Person document so it holds both people.
            var store = new DummyDataStore();
            var context = new DataContext(CreateDataLayer(), store);
            context.GetRootSet<Person>().Add(new Person { Id = "p1", Name = "Ann" });
            context.Commit();
            context.GetRootSet<Person>().Add(new Person { Id = "p2", Name = "Bob" });
            context.Commit();

            Assert.Equal(2, store.LoadDocument("Person").Root.Elements().Count());
        }

        [Fact]
        public void LookupsOfUnknownOrWrongTypes_Fail()
        {
            var dataLayer = CreateDataLayer();
            var context = new DataContext(dataLayer, new DummyDataStore());

            // Note serializers can be found by element name and by type, even though notes cannot
            // be used as root sets.
            Assert.IsType<TextNoteSerializer>(dataLayer.GetItemSerializerByElementName("TextNote"));
            Assert.IsType<LinkNoteSerializer>(dataLayer.GetItemSerializerByType(typeof(LinkNote)));
            // TryGetSerializer returns null for an unregistered type, while the Get methods below
            // throw SerializationException.
            Assert.Null(dataLayer.TryGetSerializer<Unregistered>());
            Assert.Throws<SerializationException>(() => dataLayer.GetItemSerializerByElementName("Unknown"));
            Assert.Throws<SerializationException>(() => dataLayer.GetItemSerializerByType(typeof(Unregistered)));
            Assert.Throws<SerializationException>(() => dataLayer.GetSerializer<Unregistered>());
            Assert.Throws<SerializationException>(() => context.GetRootSet<Unregistered>());
            // TextNote is registered but is not usable as a root set, and Person is not usable as
            // a singleton.
            Assert.Throws<SerializationException>(() => context.GetRootSet<TextNote>());
            Assert.Throws<SerializationException>(() => context.GetSingleton<Person>());
            // Registering the same type a second time throws ArgumentException.
            Assert.Throws<ArgumentException>(() => dataLayer.Register<Person, PersonSerializer>());
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file is missing, which covers tests that never
            // write the package.
            File.Delete(fileName);
        }
    }
}
