/*
 * Builds a small assessment tree of sections, extracts and questions in each test. The tests check
 * its navigation, verdict counting, the data rule behind level changes, level setting over child
 * sections, and resetting to one verdict. Every tree is built through Requirement.Add in the
 * helpers at the end, and Get finds a node by id below the root. The strategy is passed in
 * wherever a level change or a section's verdict needs it.
 */
using System.Linq;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Model;
using Xunit;

namespace Valrozo.ReqMan.Model.Tests
{
    /// <summary>
    /// The assessment tree as the project's tree repository builds it, assessed by the
    /// application's strategy.
    /// </summary>
    public class RequirementTests
    {
        private readonly AssessmentStrategy strategy = new AssessmentStrategy();

        private readonly Requirement root;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with an untouched tree.
        /// </summary>
        public RequirementTests()
        {
            // 1 (Level1): extract 1.A with question 1.A.1; section 1.1 (Level2) with extract 1.1.A
            // (questions 1.1.A.1 and 1.1.A.2) and extract 1.1.B; section 1.2 without extracts,
            // holding section 1.2.1 (Level1) with extract 1.2.1.A.
            root = Section("1", SectionCheckLevel.Level1,
                Extract("1.A", Question("1.A.1")),
                Section("1.1", SectionCheckLevel.Level2,
                    Extract("1.1.A", Question("1.1.A.1"), Question("1.1.A.2")),
                    Extract("1.1.B")),
                Section("1.2", SectionCheckLevel.Level1,
                    Section("1.2.1", SectionCheckLevel.Level1, Extract("1.2.1.A"))));
        }

        [Fact]
        public void TreeGivesEachSectionItsOwnExtractsQuestionsAndNeighbours()
        {
            Assert.Equal(new[] { "1.A" }, root.ExtractChildItems.Select(x => x.Id));
            // The root's questions stop at its own extracts: 1.1.A.1 and 1.1.A.2 belong to child
            // section 1.1 and are left out.
            Assert.Equal(new[] { "1.A.1" }, root.QuestionDescendantItems.Select(x => x.Id));
            Assert.Equal(new[] { "1.1.A.1", "1.1.A.2" }, Get("1.1").QuestionDescendantItems.Select(x => x.Id));
            Assert.Equal("1.1.A", Get("1.1.A.2").Parent.Id);
            Assert.True(root.HasChildSections);
            Assert.False(Get("1.1").HasChildSections);
            Assert.False(Get("1.2").HasExtractChildItems);

            // Next and previous sections follow the tree in document order, 1 to 1.1 to 1.2 to
            // 1.2.1, so 1.2.1 has no next section and the root has no previous one.
            Assert.Equal("1.1", root.NextSection.Id);
            Assert.Equal("1.2", Get("1.2.1").PreviousSection.Id);
            Assert.Null(Get("1.2.1").NextSection);
            Assert.Null(root.PreviousSection);
        }

        [Fact]
        public void VerdictCountsAndDataDecideTheStrategysVerdict()
        {
            var question = Get("1.1.A.1");
            question.Add(new Verdict { Value = VerdictValue.NA });
            question.Add(new Verdict { Value = VerdictValue.NA });
            question.Add(new Verdict { Value = VerdictValue.Yes });

            Assert.Equal(3, question.GetOwnVerdictCount());
            Assert.Equal(2, question.GetOwnVerdictCount(VerdictValue.NA));
            Assert.Equal(0, question.GetOwnVerdictCount(VerdictValue.No));
            // Two N/A verdicts and one Yes give Yes from the strategy.
            Assert.Equal(VerdictValue.Yes, strategy.GetVerdictValue(question));
            Assert.Equal("N/A", VerdictValue.NA.Caption);

            // A section keeps its level; anything else only a verdict that is not a plain Open.
            var open = Get("1.1.B");
            open.Add(new Verdict { Value = VerdictValue.Open });
            Assert.True(Get("1.2").HasData);
            Assert.False(open.HasData);
            // Adding a description to the same Open verdict is enough to turn it into data.
            open.Verdicts.Single().Description = "checked on site";
            Assert.True(open.HasData);
        }

        [Fact]
        public void ALevelChangeIsBreakingOnlyWhileTheItemsAssessedNowHoldData()
        {
            root.Add(new Verdict { Value = VerdictValue.Open });
            Get("1.A.1").Add(new Verdict { Value = VerdictValue.Yes });

            // An Open verdict without a description holds nothing that a change would take away.
            Assert.False(root.NeedConvertionToLevel(SectionCheckLevel.Level2));
            root.Verdicts.Single().Value = VerdictValue.No;
            // Once the root holds a No, only a move away from its current Level1 is breaking.
            Assert.False(root.NeedConvertionToLevel(SectionCheckLevel.Level1));
            Assert.True(root.NeedConvertionToLevel(SectionCheckLevel.Level2));

            // The move to Level2 removes the root's verdict, so a later move to Level3 leaves the
            // root nothing to lose.
            root.SetSectionCheckLevel(SectionCheckLevel.Level2, strategy);

            // The strategy lets a question take a verdict at any level, so it keeps its own.
            Assert.Empty(root.Verdicts);
            Assert.Single(Get("1.A.1").Verdicts);
            Assert.False(root.NeedConvertionToLevel(SectionCheckLevel.Level3));
        }

        [Fact]
        public void SettingTheLevelOfChildSectionsSkipsSectionsWithoutExtracts()
        {
            // Extract 1.1.B of the Level2 section gets a verdict, which the move to Level3
            // removes.
            Get("1.1.B").Add(new Verdict { Value = VerdictValue.NA });

            root.SetSectionCheckLevelOfChildSectionsAndSelfTo(SectionCheckLevel.Level3, strategy);

            Assert.Equal(SectionCheckLevel.Level3, root.SectionCheckLevel);
            Assert.Equal(SectionCheckLevel.Level3, Get("1.1").SectionCheckLevel);
            Assert.Equal(SectionCheckLevel.Level3, Get("1.2.1").SectionCheckLevel);
            // Section 1.2 has no extract children and keeps Level1, while its child 1.2.1, which
            // has one, is still moved.
            Assert.Equal(SectionCheckLevel.Level1, Get("1.2").SectionCheckLevel);
            Assert.Empty(Get("1.1.B").Verdicts);
        }

        [Fact]
        public void ResettingToAValueGivesEachAssessedItemOneVerdict()
        {
            Get("1.1.A").Add(new Verdict { Value = VerdictValue.No });
            Get("1.1.A").Add(new Verdict { Value = VerdictValue.Yes });
            Get("1.A").Add(new Verdict { Value = VerdictValue.Yes });

            // As the assertions show, at Level1 the section itself takes the verdict and its
            // extracts lose theirs. At Level2 each extract takes one verdict, replacing any it
            // had, as the two on 1.1.A show. A section without extracts gets none.
            root.ResetChildSectionsAndSelfTo(VerdictValue.NA);

            Assert.Equal(VerdictValue.NA, root.Verdicts.Single().Value);
            Assert.Empty(Get("1.A").Verdicts);
            Assert.Equal(VerdictValue.NA, Get("1.1.A").Verdicts.Single().Value);
            Assert.Equal(VerdictValue.NA, Get("1.1.B").Verdicts.Single().Value);
            Assert.Empty(Get("1.2").Verdicts);
            Assert.Equal(VerdictValue.NA, strategy.GetVerdictValue(Get("1.1")));

            // ResetRequirement clears only the root's own verdicts, and verdicts below it stay.
            root.ResetRequirement();

            Assert.Empty(root.Verdicts);
            Assert.Single(Get("1.1.A").Verdicts);
        }

        /// <summary>
        /// Sections take the level they are given, while extracts and questions are built with
        /// SectionCheckLevel.None.
        /// </summary>
        private static Requirement Section(string id, SectionCheckLevel level, params Requirement[] children)
        {
            return Item(id, RequirementType.Section, level, children);
        }

        private static Requirement Extract(string id, params Requirement[] questions)
        {
            return Item(id, RequirementType.Extract, SectionCheckLevel.None, questions);
        }

        private static Requirement Question(string id)
        {
            return Item(id, RequirementType.Question, SectionCheckLevel.None);
        }

        private static Requirement Item(string id, RequirementType type, SectionCheckLevel level, params Requirement[] children)
        {
            // Children are attached through Add, which the first test shows sets each child's
            // Parent.
            var requirement = new Requirement(level) { Id = id, RequirementType = type };
            foreach (var child in children)
            {
                requirement.Add(child);
            }
            return requirement;
        }

        private Requirement Get(string id)
        {
            // Single throws when no node, or more than one node, has the id, so a mistyped id
            // fails the test at once.
            return (Requirement)root.DescendantsAndSelf.Single(x => x.Id == id);
        }
    }
}
