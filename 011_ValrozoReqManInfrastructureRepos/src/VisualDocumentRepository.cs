/*
 * Builds display documents for the current project's checklist. Sections are read lazily from the
 * library context and turned into Section, TextExtract, SectionContent and Question model objects
 * that carry XAML content and numbered titles. GetSection selects the SectionData, then
 * CreateDocumentContent assembles the tree according to the check level. Every node receives a
 * verdict view port, fetched from the requirement repository by that node's Id. GetSections
 * repeats this for every section-type requirement, and the language is read from the user session
 * once, at construction.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using Valrozo.Serialization.Xml;
    using Valrozo.ReqMan.Model;
    using Unity;

    using Requirement = Valrozo.ReqMan.Model.Requirement;

    /// <summary>
    /// All fields are assigned in the constructor and never reassigned.
    /// </summary>
    public sealed class VisualDocumentRepository : IDocumentRepository
    {
        #region Fields

        /// <summary>
        /// Captured once, so later changes to the session project's language do not reach an
        /// existing instance.
        /// </summary>
        private readonly string language;
        private readonly IRequirementRepository requirementRepository;
        /// <summary>
        /// Lazy defers reading the library until the first GetSectionDataById call. In its default
        /// mode the loader runs only once, even with concurrent callers, and its result is reused
        /// for the lifetime of the instance.
        /// </summary>
        private readonly Lazy<ICollection<SectionData>> sourceSections;

        #endregion Fields
        //============================================================
        // Constructor
        //============================================================
        #region Constructors

        public VisualDocumentRepository([Dependency("LibraryContext")] IDataContext libraryContext, IUserSession userSession, IRequirementRepository requirementRepository)
        {
            Contract.Requires(libraryContext != null, "libraryContext is null.");
            Contract.Requires(userSession != null, "userSession is null.");

            this.language = userSession.CurrentProject.ChecklistInfo.Language;
            this.requirementRepository = requirementRepository;
            this.sourceSections = new Lazy<ICollection<SectionData>>(
                () =>
                {
                    var stopWatch = new Stopwatch();
                    stopWatch.Start();
                    var result = libraryContext.GetRootSet<SectionData>();
                    stopWatch.Stop();

                    return result;
                });
        }

        #endregion Constructors

        #region Public Methods and Operators

        public IList<VerdictValue> GetDisplayableVerdictValues()
        {
            // Delegates to VerdictValue's user-selectable list; no repository state is involved.
            return VerdictValue.GetUserValues();
        }

        public Requirement GetRequirement(string id)
        {
            // Forwards to the static helper, which asks the requirement repository directly.
            return GetRequirement(this.requirementRepository, id);
        }

        public Document GetSection(string sectionId = null, SectionCheckLevel level = SectionCheckLevel.Level1)
        {
            // Throws InvalidOperationException if the checklist is empty or the id is not found,
            // before any model object is built.
            var sectionData = this.GetSectionDataById(sectionId);

            // The document holds one top-level item, the Section built below.
            var document = new Document();

            document.Add(
                CreateDocumentContent(
                    sectionData,
                    level,
                    this.language,
                    id => this.requirementRepository.GetVerdictViewPort(id)));
            return document;
        }

        public Dictionary<string, Document> GetSections()
        {
            // Each section requirement's own SectionCheckLevel decides how far it is expanded.
            // ToDictionary throws ArgumentException if two section requirements share an Id, and
            // any Id missing from the checklist makes GetSection throw, which aborts the whole
            // call.
            return this.requirementRepository.GetRequirements()
                       .DescendantsByType<Requirement>().Where(requirement => requirement.RequirementType == RequirementType.Section)
                       .ToDictionary(
                           requirement => requirement.Id,
                           requirement => this.GetSection(requirement.Id, requirement.SectionCheckLevel));
        }

        public VerdictViewPort GetVerdictView(string id)
        {
            // The same view port that GetSection attaches to the node with this Id.
            return this.requirementRepository.GetVerdictViewPort(id);
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// Level1 puts all extracts into one untitled content block; Level2 and Level3 give
        /// one lettered extract each, and only Level3 adds the numbered
        /// questions.
        /// </summary>
        private static Valrozo.ReqMan.Model.Section CreateDocumentContent(SectionData sectionData, SectionCheckLevel level, string language, Func<string, VerdictViewPort> createViewPort)
        {
            // The section node is built first because its title number seeds the extract letters.
            var result = CreateSection(sectionData, language, createViewPort);

            // Any level other than Level2 or Level3 falls to the else branch, so it is handled as
            // Level1.
            var extractsLevel = level == SectionCheckLevel.Level2 || level == SectionCheckLevel.Level3;
            var createdQuestions = level == SectionCheckLevel.Level3;

            if (extractsLevel)
            {
                // For example, with section number "4" the second extract is titled "4.B".
                var extracts = CreateExtracts(sectionData, language, createdQuestions, result.TitleNumber, createViewPort);

                foreach (var extract in extracts)
                {
                    result.Add(extract);
                }
            }
            else
            {
                var sectionContent = CreateSectionContent(sectionData, language, createViewPort);
                result.Add(sectionContent);
            }

            return result;
        }

        private static Question CreatedQuestion(QuestionData questionData, int questionIndex, string language, string parentTitleNumber, string parentTitleFull, Func<string, VerdictViewPort> createViewPort)
        {
            // Numbers append the one-based index to the parent extract's titles: with
            // parentTitleNumber "B" and parentTitleFull "4.B", the first question gets "B.1" and
            // "4.B.1".
            var result = new Question
                {
                    Id = questionData.Id,
                    ContentAsDocumentXaml = CreateXamlString(questionData.GetXamlElements(language)),
                    TitleNumber = string.Format("{0}.{1}", parentTitleNumber, questionIndex),
                    TitleFull = string.Format("{0}.{1}", parentTitleFull, questionIndex)
                };
            result.SetVerdictViewPort(createViewPort(questionData.Id));

            return result;
        }

        private static TextExtract CreateExtract(IEnumerable<XElement> content, string id, int extractIndex, string sectionTitleNumber, IEnumerable<QuestionData> questions, string language, Func<string, VerdictViewPort> createViewPort)
        {
            // The extract's full title joins the section's number, not the section's full title,
            // with this letter.
            var extractTitleNumber = IntegerToUpperAlpha(extractIndex);
            var extractTitleFull = string.Format("{0}.{1}", sectionTitleNumber, extractTitleNumber);
            var result = new TextExtract
                {
                    Id = id,
                    ContentAsDocumentXaml = CreateXamlString(content),
                    TitleNumber = extractTitleNumber,
                    TitleFull = extractTitleFull,
                    RenderForQuestions = questions != null
                };
            result.SetVerdictViewPort(createViewPort(id));

            foreach (var question in CreateQuestions(questions, language, extractTitleNumber, extractTitleFull, createViewPort))
            {
                result.Add(question);
            }

            return result;
        }

        private static IEnumerable<TextExtract> CreateExtracts(SectionData sectionData, string language, bool createdQuestions, string parentNumber, Func<string, VerdictViewPort> createViewPort)
        {
            // One counter runs across all extract types, so a text extract followed by a two-item
            // list is lettered A, B and C.
            var extractIndex = 0;
            foreach (var extractData in sectionData.Extracts())
            {
                var textExtractData = extractData as TextExtractData;
                if (textExtractData != null)
                {
                    extractIndex++;
                    yield return CreateExtract(textExtractData.GetXamlElements(language), textExtractData.Id, extractIndex, parentNumber, createdQuestions ? textExtractData.Questions : null, language, createViewPort);
                    continue;
                }

                var listExtractData = extractData as ListExtractData;
                if (listExtractData != null)
                {
                    // Each list item becomes its own extract, with its own Id and questions, and
                    // with content taken from GetXamlElements(language, index).
                    var items = listExtractData.Items.ToArray();

                    for (var index = 0; index < items.Length; index++)
                    {
                        extractIndex++;
                        yield return CreateExtract(listExtractData.GetXamlElements(language, index), items[index].Id, extractIndex, parentNumber, createdQuestions ? items[index].Questions : null, language, createViewPort);
                    }

                    continue;
                }

                // Because this method is an iterator, the exception is raised while the caller
                // enumerates, after earlier extracts have already been yielded.
                throw new InvalidOperationException("Unknown extract type.");
            }
        }

        private static IEnumerable<Question> CreateQuestions(IEnumerable<QuestionData> questions, string language, string parentTitleNumber, string parentTitleFull, Func<string, VerdictViewPort> createViewPort)
        {
            // CreateExtract passes null when questions are not requested, and this then yields
            // nothing.
            if (questions == null)
            {
                yield break;
            }

            var questionIndex = 0;

            foreach (var questionData in questions)
            {
                questionIndex++;
                yield return CreatedQuestion(questionData, questionIndex, language, parentTitleNumber, parentTitleFull, createViewPort);
            }
        }

        private static Valrozo.ReqMan.Model.Section CreateSection(SectionData sectionData, string language, Func<string, VerdictViewPort> createViewPort)
        {
            // TitleNumber and TitleFull come straight from this language's TitleData, while
            // TitleText goes through GetTitleText's fallbacks.
            var title = sectionData.Title(language);
            var result = new Valrozo.ReqMan.Model.Section
                {
                    Id = sectionData.Id,
                    TitleNumber = title.Number,
                    TitleText = GetTitleText(title),
                    TitleFull = title.FullTitle,
                };
            result.SetVerdictViewPort(createViewPort(sectionData.Id));

            return result;
        }

        private static SectionContent CreateSectionContent(SectionData sectionData, string language, Func<string, VerdictViewPort> createViewPort)
        {
            var xamlElements = new List<XElement>();

            // Extracts of every subtype are concatenated in order into one block, with no letters
            // or questions.
            foreach (var extractData in sectionData.Extracts())
            {
                xamlElements.AddRange(extractData.GetXamlElements(language));
            }

            var result = new SectionContent
                {
                    Id = sectionData.Id,
                    ContentAsDocumentXaml = CreateXamlString(xamlElements)
                };
            result.SetVerdictViewPort(createViewPort(sectionData.Id));

            return result;
        }

        /// <summary>
        /// Elements are appended unformatted and with no enclosing root, so the result is a run of
        /// sibling fragments; an empty sequence gives an empty string.
        /// </summary>
        private static string CreateXamlString(IEnumerable<XElement> elements)
        {
            var stringBuilder = new StringBuilder();

            foreach (var element in elements)
            {
                stringBuilder.Append(element.ToString(SaveOptions.DisableFormatting));
            }

            return stringBuilder.ToString();
        }

        private static Requirement GetRequirement(IRequirementRepository requirementRepository, string sectionId)
        {
            return requirementRepository.GetRequirement(sectionId);
        }

        /// <summary>
        /// Official text wins. Otherwise unofficial text is shown in brackets, so an empty Text
        /// with UnofficialText "Scope" gives "[Scope]". With neither text, or with a null title,
        /// the result is empty.
        /// </summary>
        private static string GetTitleText(TitleData title)
        {
            if (title == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(title.Text))
            {
                return title.Text;
            }

            return !string.IsNullOrEmpty(title.UnofficialText) ? string.Format("[{0}]", title.UnofficialText) : string.Empty;
        }

        private static string IntegerToUpperAlpha(int value)
        {
            // Adds 64 to reach the ASCII capitals, so 1 gives "A" and 3 gives "C".
            return ((char)(value + 64)).ToString();
        }

        private SectionData GetSectionDataById(string sectionId)
        {
            // This forces the lazy load on first use, and the first root section is treated as the
            // whole checklist.
            var rootSection = this.sourceSections.Value.FirstOrDefault();

            if (rootSection == null)
            {
                throw new InvalidOperationException("Checklist document is not available.");
            }

            // A null or empty id selects the root itself, which is GetSection's default.
            if (string.IsNullOrEmpty(sectionId))
            {
                return rootSection;
            }

            // The search starts at the root, and a miss is reported below as an exception rather
            // than returned as null.
            var result = rootSection.FindById(sectionId);

            if (result == null)
            {
                throw new InvalidOperationException(String.Format("Cannot find section with id '{0}' in checklist document.", sectionId));
            }

            return result;
        }

        #endregion Methods
    }
}
