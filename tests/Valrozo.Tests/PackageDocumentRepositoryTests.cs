/*
 * Builds a small help package before each test: a topic part, a mapping part that links
 * requirement ids to topic ids, and an image part. Every part is encrypted with the same key, and
 * each part except the image gets a typed package relationship. The tests open the package through
 * PackageDocumentRepository and check lookups by mapping id, topic id, path and raw data. They
 * also check the message topics returned for unknown or missing ids, and the dummy repository used
 * when no guide exists.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Valrozo.Document.Model;
using Valrozo.Document.Repository;
using Xunit;

namespace Valrozo.Tests
{
    public class PackageDocumentRepositoryTests : IDisposable
    {
        // Guide packages hold DES-encrypted parts under the key the repository opens them with.
        private const string GuideKey = "?A?wjU-?";

        /// <summary>
        /// Arbitrary bytes; GetDataByPath must return them unchanged after decryption.
        /// </summary>
        private static readonly byte[] Image = { 1, 2, 3, 4, 5 };

        private readonly string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".checklisthelp");

        public PackageDocumentRepositoryTests()
        {
            // A section holding one paragraph with a single run, turned into XML through
            // CreateXElement and stored as UTF-8 text.
            var topic = new SectionData(new ParaData(new RunData { Text = "Guard the press." })).CreateXElement();
            using (var package = Package.Open(fileName, FileMode.Create))
            {
                AddPart(package, "/topics/abcd.topic", Encoding.UTF8.GetBytes(topic.ToString()), "topic");
                // The first test shows req-1 reaching the abcd topic part through the id ab-cd.
                // req-2 maps to gone, for which no topic part exists.
                AddPart(package, "/mapping.xml", Encoding.UTF8.GetBytes("<Mapping><Link end1=\"req-1\" end2=\"ab-cd\" /><Link end1=\"req-2\" end2=\"gone\" /></Mapping>"), "mapping");
                // The image gets no relationship; it is read by path alone.
                AddPart(package, "/images/press.png", Image, null);
            }
        }

        /// <summary>
        /// Encrypts the whole part with a single TransformFinalBlock call, which also adds the
        /// padding. A null relationship type skips the package-level relationship.
        /// </summary>
        private static void AddPart(Package package, string path, byte[] data, string relationshipType)
        {
            var part = package.CreatePart(new Uri(path, UriKind.Relative), "application/octet-stream");
            // DES needs an 8-byte key and IV; the key string's ASCII bytes serve as both.
            using (var des = new DESCryptoServiceProvider { Key = Encoding.ASCII.GetBytes(GuideKey), IV = Encoding.ASCII.GetBytes(GuideKey) })
            using (var encryptor = des.CreateEncryptor())
            using (var stream = part.GetStream())
            {
                var encrypted = encryptor.TransformFinalBlock(data, 0, data.Length);
                stream.Write(encrypted, 0, encrypted.Length);
            }
            if (relationshipType != null)
            {
                package.CreateRelationship(part.Uri, TargetMode.Internal, relationshipType);
            }
        }

        private static string TextOf(DocumentData document)
        {
            // Value joins the text of all descendants, so the tests compare topic text without
            // markup.
            return document.CreateXElement().Value;
        }

        [Fact]
        public void GuidePackage_GivesTopicsByMappingIdAndPathAndItsData()
        {
            var repository = new PackageDocumentRepository(fileName);

            Assert.Equal("Guard the press.", TextOf(repository.GetTopicsByMapping("req-1").Single()));
            Assert.Equal("Guard the press.", TextOf(repository.GetTopicByTopicId("abcd")));
            Assert.Equal("Guard the press.", TextOf(repository.GetTopicByPath("/topics/abcd.topic")));
            Assert.Equal(Image, repository.GetDataByPath("/images/press.png"));
        }

        [Fact]
        public void GuidePackage_AnswersUnknownIdsWithAMessage()
        {
            var repository = new PackageDocumentRepository(fileName);

            // An unmapped id still yields one topic. Its single child holds a child whose role is
            // UnknownId, and its text quotes the id.
            var unmapped = repository.GetTopicsByMapping("req-9").Single();
            Assert.Contains("req-9", TextOf(unmapped));
            Assert.Contains(unmapped.Children.Single().Children, x => x.Role == "UnknownId");
            Assert.Contains("zz", TextOf(repository.GetTopicByTopicId("zz")));
        }

        [Fact]
        public void GuidePackage_AnswersAMappedTopicThatIsMissingWithAMessage()
        {
            var repository = new PackageDocumentRepository(fileName);

            // gone is mapped, but no part exists for it; the single topic returned names the
            // missing id.
            Assert.Contains("gone", TextOf(repository.GetTopicsByMapping("req-2").Single()));
        }

        [Fact]
        public void MissingGuide_SaysSoInEveryTopic()
        {
            // With no guide, every topic still carries non-empty message text, and data lookups
            // return null.
            var repository = new DummyPackageDocumentRepository();

            Assert.False(string.IsNullOrEmpty(TextOf(repository.GetTopicsByMapping("req-1").Single())));
            Assert.Null(repository.GetDataByPath("/images/press.png"));
        }

        public void Dispose()
        {
            // Runs after each test and removes the package that the constructor created.
            File.Delete(fileName);
        }
    }
}
