/*
 * Exercises verdict roll-up, section check-level changes and the conversion of section text on a
 * project created from the shipped library. Requirement ids such as s1, s2 and s21 come from that
 * library, and s21 lies under s2, as the roll-up assertion shows.
 */
namespace Valrozo.ReqMan.Infrastructure.Tests
{
    using System.Linq;
    using System.Xml.Linq;
    using Unity;
    using Valrozo.ReqMan.Model;
    using Xunit;

    public class AssessmentTests
    {
        private readonly ApplicationHost host = new ApplicationHost();
        private readonly IProject project;
        private readonly IRequirementRepository requirements;

        public AssessmentTests()
        {
            // xUnit builds a new instance for each test, so each test gets a new host and a
            // freshly saved project.
            project = host.New(host.ShippedLibrary, "Press");
            requirements = project.ProjectServiceLocator.GetInstance<IRequirementRepository>();
        }

        [Fact]
        public void VerdictsRollUpToTheSectionsAbove()
        {
            var strategy = host.Container.Resolve<IAssessmentStrategy>();
            var root = requirements.GetRequirements();
            // The view port is fetched before any verdict exists, and its Value is read later,
            // after verdicts are added.
            var rootView = requirements.GetVerdictViewPort(root.Id);
            requirements.GetRequirement("s1").Add(new Verdict { Value = VerdictValue.Yes });

            Assert.Equal(VerdictValue.Yes, strategy.GetVerdictValue(requirements.GetRequirement("s1")));
            // With s2 still unanswered, the root stays Open.
            Assert.Equal(VerdictValue.Open, rootView.Value);

            requirements.GetRequirement("s21").Add(new Verdict { Value = VerdictValue.No });

            // A No on s21 makes s2 No, and the root turns No although s1 is Yes, so a No outweighs
            // the rest on the way up.
            Assert.Equal(VerdictValue.No, strategy.GetVerdictValue(requirements.GetRequirement("s2")));
            Assert.Equal(VerdictValue.No, rootView.Value);
        }

        [Fact]
        public void ChangingASectionsLevelDropsVerdictsTheNewLevelDoesNotTakeAndIsSaved()
        {
            var handler = host.Container.Resolve<IChangeSectionCheckLevelHandler>("RequirementChangeSectionCheckLevelHandler");
            var section = requirements.GetRequirement("s1");
            section.Add(new Verdict { Value = VerdictValue.Yes });

            // Moving from Level1 to Level2 with a verdict present counts as breaking, and
            // ChangeLevel removes that verdict.
            Assert.True(handler.ChangingLevelRequiresBreakingChanges(section, SectionCheckLevel.Level1, SectionCheckLevel.Level2));
            handler.ChangeLevel(section, SectionCheckLevel.Level1, SectionCheckLevel.Level2);

            Assert.Equal(SectionCheckLevel.Level2, section.SectionCheckLevel);
            Assert.Empty(section.Verdicts);
            // Saving and reopening shows that the new level is stored in the file, not only in
            // memory.
            host.Save(project);
            var reopened = host.Open(project.ProjectDataConnectionString);
            Assert.Equal(SectionCheckLevel.Level2, reopened.ProjectServiceLocator.GetInstance<IRequirementRepository>()
                .GetRequirement("s1").SectionCheckLevel);
        }

        [Fact]
        public void SectionTextConvertsToXhtmlPlainTextAndTitle()
        {
            // Section s2 at Level1 holds exactly one SectionContent, whose XAML carries a two-item
            // numbered list.
            var document = project.ProjectServiceLocator.GetInstance<IDocumentRepository>().GetSection("s2", SectionCheckLevel.Level1);
            var xaml = document.Descendants.OfType<SectionContent>().Single().ContentAsDocumentXaml;

            var xhtml = new XamlDocumentToXhtmlConvertor().Convert(xaml);
            var text = new XamlDocumentToFlatTextConvertor().Convert(xaml);
            var title = new XamlDocumentToTitleConvertor().Convert(xaml);

            Assert.Equal(
                new[] { "Guards are of robust construction.", "Guards do not give rise to any additional hazard." },
                xhtml.Element("ol").Elements("li").Select(x => (string)x.Element("p")));
            Assert.Equal(
                new[] { "1. Guards are of robust construction.", "2. Guards do not give rise to any additional hazard." },
                text.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries));
            // The title keeps the start and end of the flat text with [...] between: the first
            // four tokens of item 1 and the last four of item 2.
            Assert.Equal("1. Guards are of [...] to any additional hazard.", title);
        }

        [Fact]
        public void TextWithAnEmptyListConverts()
        {
            // An empty List after a paragraph adds no text and no list element; Trim lets the
            // check ignore surrounding whitespace.
            const string xaml = "<Paragraph>Guards</Paragraph><List></List>";

            Assert.Equal("Guards", new XamlDocumentToFlatTextConvertor().Convert(xaml).Trim());
            Assert.Equal("Guards", (string)new XamlDocumentToXhtmlConvertor().Convert(xaml).Element("p"));
        }
    }
}
