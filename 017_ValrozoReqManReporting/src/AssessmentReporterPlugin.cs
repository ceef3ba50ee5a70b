/*
 * Registers the assessment reporting pieces: two optional assessment table blocks, plus a third
 * only when the checklist library manifest allows the declaration summary, the matching print and
 * HTML merge fields, and a fixed list of print merge field names for style info. The injected
 * metadata repository is the only state, and it is read lazily when the blocks are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Reporting
{
    public class AssessmentReporterPlugin : ReporterPlugin
    {
        /// <summary>
        /// Source of the library manifest; it is consulted on every enumeration of
        /// GetOptionalBlocks and never cached here.
        /// </summary>
        private readonly ILibraryMetaInformationRepository checklistMetaInformationRepository;

        public AssessmentReporterPlugin(ILibraryMetaInformationRepository checklistMetaInformationRepository)
        {
            // Null is rejected here, so GetOptionalBlocks can dereference the repository without
            // further checks.
            Contract.Requires<ArgumentNullException>(checklistMetaInformationRepository != null, "checklistMetaInformationRepository is null.");

            this.checklistMetaInformationRepository = checklistMetaInformationRepository;
        }

        /// <summary>
        /// An iterator: nothing runs until the caller enumerates, so the manifest is read at that
        /// point and again on each enumeration, and a manifest change between enumerations changes
        /// whether the third block appears.
        /// </summary>
        public override IEnumerable<OptionalBlock> GetOptionalBlocks()
        {
            yield return new OptionalBlock("85d5963007bf4d6395afba7e18f11746", "ShortAssessmentTable", PluginsResource.AssessmentSummaryBlock, 40);
            yield return new OptionalBlock("9e5744da7b09459a8d98c4445083b0a8", "FullAssessmentTable", PluginsResource.AssessmentBlock, 50);

            // When the manifest flag is false the sequence ends after two blocks; when true it
            // yields three.
            if (checklistMetaInformationRepository.GetManifest().ReportingCanCreateSummaryForMachineryDirectiveIIBDeclaration)
            {
                yield return new OptionalBlock("b56bcd5daa624179981fb72155225bdc", "DeclarationOfIncorporationTable", PluginsResource.AssessmentIIBSummaryBlock, 60);
            }
        }

        /// <summary>
        /// The two summary fields share one class and differ only by name and boolean flag; the
        /// IIB-named field is yielded even when the manifest withholds the declaration block.
        /// </summary>
        public override IEnumerable<IPrintMergeField> GetPrintMergeFields()
        {
            yield return new AssessmentSummaryPrintMergeField("AssessmentShortResult", false);
            yield return new AssessmentSummaryPrintMergeField("AssessmentShortResultIIB", true);
            yield return new AssessmentFullPrintMergeField();
        }

        /// <summary>
        /// Mirrors the print fields for HTML with the same names and flags, but here the full field
        /// receives its name, AssessmentResult, as an argument.
        /// </summary>
        public override IEnumerable<IHtmlMergeField> GetHtmlMergeFields()
        {
            yield return new AssessmentSummaryHtmlMergeField("AssessmentShortResult", false);
            yield return new AssessmentSummaryHtmlMergeField("AssessmentShortResultIIB", true);
            yield return new AssessmentFullHtmlMergeField("AssessmentResult");
        }

        public override IEnumerable<string> PrintGetMergeFieldNamesUsedToSetStyleInfo()
        {
            return new[]
                {
                    "NumberCaption",
                    "RequirementCaption",
                    "MotivationCaption",
                    "VerdictCaption",
                    "NumberY",
                    "RequirementY",
                    "MotivationY",
                    "VerdictY",
                    "NumberYTitle",
                    "RequirementYTitle",
                    "MotivationYTitle",
                    "VerdictYTitle",
                    "NumberN",
                    "RequirementN",
                    "MotivationN",
                    "VerdictN",
                    "NumberNTitle",
                    "RequirementNTitle",
                    "MotivationNTitle",
                    "VerdictNTitle",
                    "NumberNA",
                    "RequirementNA",
                    "MotivationNA",
                    "VerdictNA",
                    "NumberNATitle",
                    "RequirementNATitle",
                    "MotivationNATitle",
                    "VerdictNATitle",
                    "NumberO",
                    "RequirementO",
                    "MotivationO",
                    "VerdictO",
                    "NumberOTitle",
                    "RequirementOTitle",
                    "MotivationOTitle",
                    "VerdictOTitle",
                    "NumberI",
                    "RequirementI",
                    "MotivationI",
                    "VerdictI",
                    "NumberITitle",
                    "RequirementITitle",
                    "MotivationITitle",
                    "VerdictITitle",
                    "NumberE",
                    "RequirementE",
                    "MotivationE",
                    "VerdictE",
                    "NumberETitle",
                    "RequirementETitle",
                    "MotivationETitle",
                    "VerdictETitle",
                    "ShortNumberCaption",
                    "ShortVerdictCaption",
                    "ShortNumberY",
                    "ShortVerdictY",
                    "ShortNumberYTitle",
                    "ShortVerdictYTitle",
                    "ShortNumberN",
                    "ShortVerdictN",
                    "ShortNumberNTitle",
                    "ShortVerdictNTitle",
                    "ShortNumberNA",
                    "ShortVerdictNA",
                    "ShortNumberNATitle",
                    "ShortVerdictNATitle",
                    "ShortNumberO",
                    "ShortVerdictO",
                    "ShortNumberOTitle",
                    "ShortVerdictOTitle",
                    "ShortNumberI",
                    "ShortVerdictI",
                    "ShortNumberITitle",
                    "ShortVerdictITitle",
                    "ShortNumberE",
                    "ShortVerdictE",
                    "ShortNumberETitle",
                    "ShortVerdictETitle",
                    "ShortNumberEmpty",
                    "ShortVerdictEmpty"
                };
        }
    }
}
