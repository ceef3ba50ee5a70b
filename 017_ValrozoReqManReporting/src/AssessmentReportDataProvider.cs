/*
 * Builds the flat list of assessment items for the assessment report from the requirement tree,
 * the document section tree and the current report options. GetData takes every requirement of
 * type Section and drops those whose verdict fails the configured AssessmentItemFilter. For each
 * kept requirement it looks up the section subtree stored under the requirement's id. A subtree
 * holding section content yields one SectionWithContent item; otherwise each descendant document
 * yields its own item, typed as section title, extract or question. ReportDataService stores the
 * returned list under Key, and the GetAssessmentItems extension casts it back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    ///  Represents the reporter data provider for assessed items, , provides the data for the assessment report.
    /// </summary>
    public class AssessmentReportDataProvider : IReportDataProvider
    {
        /// <summary>
        /// Lookup key under which ReportDataService stores the result of GetData;
        /// ReportDataServiceExtensions.GetAssessmentItems reads the list back by this same
        /// constant, and ReportDataService rejects a second provider using it.
        /// </summary>
        public const string Key = "AssessmentItems";
        /// <summary>
        /// Supplies the section trees, indexed by requirement id in GetData.
        /// </summary>
        private readonly IDocumentRepository documentrepository;
        /// <summary>
        /// Read only for its AssessmentItemFilter at the start of each GetData call.
        /// </summary>
        private readonly IReportOptionsRepository reportOptionsRepository;
        private readonly IRequirementRepository requirementRepository;
        /// <summary>
        /// Its UserInfo.IsEvaluating flag switches GetData to placeholder verdicts for a random
        /// share of requirements.
        /// </summary>
        private readonly IUserSession userSession;

        /// <summary>
        /// Creates a new instance of <see cref="AssessmentReportDataProvider"/>.
        /// </summary>
        /// <param name="requirementRepository">Contains the Requirement and verdicts.</param>
        /// <param name="documentrepository">Contains the document structure.</param>
        /// <param name="reportOptionsRepository">Contains the report options used on retrieving the data.</param>
        /// <param name="userSession">Contains information about the user session. Used for evaluation Data.</param>
        public AssessmentReportDataProvider(
            IRequirementRepository requirementRepository, IDocumentRepository documentrepository,
            IReportOptionsRepository reportOptionsRepository, IUserSession userSession)
        {
            // Each dependency is dereferenced in GetData without further checks, so null is
            // rejected here.
            Contract.Requires<ArgumentNullException>(documentrepository != null,
                                                     "documentrepository is null.");
            Contract.Requires<ArgumentNullException>(requirementRepository != null,
                                                     "requirementRepository is null.");
            Contract.Requires<ArgumentNullException>(reportOptionsRepository != null,
                                                     "reportOptions is null.");
            Contract.Requires<ArgumentNullException>(userSession != null,
                                                     "userSession is null.");

            this.requirementRepository = requirementRepository;
            this.documentrepository = documentrepository;
            this.reportOptionsRepository = reportOptionsRepository;
            this.userSession = userSession;
        }

        /// <summary>
        /// Returns <see cref="AssessmentItem"/>s assessed items from <see cref="IDocumentRepository"/>. 
        /// </summary>
        /// <returns>A list of <see cref="AssessmentItem"/>.</returns>
        public object GetData()
        {
            var filter = reportOptionsRepository.GetReportOptions().AssessmentItemFilter;
            // Items are appended in requirement order, and within a requirement in the order of
            // its section's Descendants.
            var result = new List<AssessmentItem>();
            // Process a requirements with the RequirementType = Section.
            var requirements = requirementRepository.GetRequirements().DescendantsByType<Requirement>().Where(x =>
            x.RequirementType == RequirementType.Section).ToArray();

            /// Check list containing the sections depending on the referred requirement node.
            var sections = documentrepository.GetSections();
            //Random is used in the evaluation mode to generate the missing values given by the user.
            var randomDummyData = new Random();

            foreach (var requirement in requirements)
            {
                // A missing viewport is filtered as the NA verdict, matching the fallback below.
                var verdictViewPort = requirementRepository.GetVerdictViewPort(requirement.Id);
                // Example: with Show_No_Open, a requirement without a viewport counts as NA and is
                // skipped, while one whose verdict is Open is kept. Only the requirement's own
                // verdict is filtered; the per-document items added below are not filtered one by
                // one.
                if (!IncludeItem(verdictViewPort != null ? verdictViewPort.Value : VerdictValue.NA, filter))
                {
                    continue;
                }
                // The section is looked up by the requirement id, so the document repository must
                // hold a section under the id of every Section requirement.
                var rootSection = sections[requirement.Id];

                // Only requirements of type Section count as children, matching the filter
                // used for the outer list.
                var hasRequirementDescendants = requirement.DescendantsByType<Requirement>().Any(x =>
                    x.RequirementType == RequirementType.Section);

                // Chooses the branch below: SectionContent anywhere in the subtree turns the whole
                // requirement into a single item.
                var containsSectionContent = rootSection.Descendants.Any(x => x is SectionContent);

                // Used only in the per-document branch, where it marks text extracts as titles
                // that have child items rather than as content.
                var containsQuestion = rootSection.Descendants.Any(x => x is Question);

                // Random.Next(3) returns 0, 1 or 2, so while evaluating about one requirement in
                // three gets placeholder remarks, placeholder verdict text and code "E". The draw
                // is made once per requirement and shared by all items built from it.
                var evaluationData = this.userSession.UserInfo.IsEvaluating && randomDummyData.Next(3) == 1;

                // In this branch the subtree must also contain a Section, since First throws when
                // nothing matches; Number and Title come from the first Section and Content from
                // the first SectionContent.
                if (containsSectionContent)
                {
                    // Process as section with content
                    var item = new AssessmentItem
                                   {
                                       Id = requirement.Id,
                                       Number = rootSection.Descendants.First(x => x is Section).TitleNumber,
                                       Title = rootSection.Descendants.First(x => x is Section).TitleText,
                                       Remarks = verdictViewPort != null
                                                     ? !evaluationData
                                                           ? verdictViewPort.Description
                                                           : ReportDataServiceResource.EModeMotivation
                                                     : string.Empty,
                                       VerdictText = verdictViewPort != null
                                                         ? !evaluationData
                                                               ? verdictViewPort.Value.Caption
                                                               : ReportDataServiceResource.EModeVerdictText
                                                         : VerdictValue.NA.Caption,
                                       VerdictCode = verdictViewPort != null
                                                         ? !evaluationData
                                                               ? verdictViewPort.Value.Id
                                                               : "E"
                                                         : VerdictValue.NA.Id,
                                       Content = rootSection.Descendants.First(x => x is SectionContent).
                                           ContentAsDocumentXaml,
                                       HasChildRequirements = hasRequirementDescendants,
                                       CanSetOwnVerdict = verdictViewPort != null && verdictViewPort.CanAssessSection ,
                                       Type = AssessmentItemType.SectionWithContent
                                   };

                    // Exactly one item is produced per requirement in this branch, whatever other
                    // descendants the subtree holds.
                    result.Add(item);
                }
                else
                {
                    // Process as section (not origin in the document but echo of the requirement), section content, text extract, question
                    foreach (var document in rootSection.Descendants)
                    {
                        // The viewport is fetched again by each document's own id and replaces the
                        // requirement's viewport; a document without one gets empty remarks and
                        // the NA verdict.
                        verdictViewPort = requirementRepository.GetVerdictViewPort(document.Id);
                        // Defaults for the type branches below; Unknown never reaches an item,
                        // because unmatched types throw.
                        var hasChildRequirements = false;
                        var canSetOwnVerdict = false;
                        var type = AssessmentItemType.Unknown;

                        if (document is Section)
                        {
                            // A section title shares the requirement-wide child flag computed
                            // above.
                            hasChildRequirements = hasRequirementDescendants;
                            type = AssessmentItemType.SectionAsTitle;
                            // A section without a viewport cannot set its own verdict.
                            canSetOwnVerdict = verdictViewPort != null && verdictViewPort.CanAssessSection;
                        }
                        else if (document is TextExtract)
                        {
                            // An extract has children only when the subtree also holds a question,
                            // and the same flag picks its item type below.
                            hasChildRequirements = containsQuestion;
                            // Extracts and questions can always carry their own verdict, whereas a
                            // section depends on its viewport.
                            canSetOwnVerdict = true;
                            if (containsQuestion)
                            {
                                // Process as extract title
                                type = AssessmentItemType.ExtractAsTitle;
                            }
                            else
                            {
                                // Process as text with content
                                type = AssessmentItemType.ExtractWithContent;
                            }
                        }
                        else if (document is Question)
                        {
                            // Questions keep hasChildRequirements false.
                            type = AssessmentItemType.Question;
                            canSetOwnVerdict = true;
                        }
                        else
                        {
                            // Any other descendant type stops the whole report build rather than
                            // being skipped; SectionContent cannot reach here because its presence
                            // took the single-item branch.
                            throw new InvalidOperationException("unknown document type");
                        }
                        // Number uses the bare title number only for section titles; extracts and
                        // questions show their full title instead.
                        var item = new AssessmentItem
                                       {
                                           Id = document.Id,
                                           Number =
                                               type ==
                                               AssessmentItemType.SectionAsTitle
                                                   ? document.TitleNumber
                                                   : document.TitleFull,
                                           Title = document.TitleText,
                                           Remarks = verdictViewPort != null
                                                         ? !evaluationData
                                                               ? verdictViewPort.Description
                                                               : ReportDataServiceResource.EModeMotivation
                                                         : string.Empty,
                                           VerdictText =
                                               verdictViewPort != null
                                                   ? !evaluationData
                                                         ? verdictViewPort.Value.Caption
                                                         : ReportDataServiceResource.EModeVerdictText
                                                   : VerdictValue.NA.Caption,
                                           VerdictCode =
                                               verdictViewPort != null
                                                   ? !evaluationData
                                                         ? verdictViewPort.Value.Id
                                                         : "E"
                                                   : VerdictValue.NA.Id,
                                           Content = document.ContentAsDocumentXaml,
                                           HasChildRequirements = hasChildRequirements,
                                           CanSetOwnVerdict = canSetOwnVerdict,
                                           Type = type
                                       };

                        result.Add(item);
                    }
                }
            }
            // Returned as a List<AssessmentItem>; ReportDataService rejects null but accepts an
            // empty list, as when every requirement is filtered out.
            return result;
        }


        /// <summary>
        /// Returns a constant string build from this type name.
        /// </summary>
        /// <returns></returns>
        public string GetKey()
        {
            return Key;
        }

        /// <summary>
        /// Returns a boolean value, indicating whether the type ofthe value matches one of the filter values. 
        /// </summary>
        /// <param name="value">The <see cref="VerdictValue"/> of the item</param>
        /// <param name="filter">A <see cref="AssessmentItemFilter"/> instance with the settings.</param>
        /// <returns></returns>
        private static bool IncludeItem(VerdictValue value, AssessmentItemFilter filter)
        {
            // Each wider filter adds one verdict to the kept set: No, then Open, then Yes. NA
            // passes only Show_All. Example: Show_No_Open_Yes keeps No, Open and Yes but drops NA.
            switch (filter)
            {
                case AssessmentItemFilter.Show_All:
                    return true;
                case AssessmentItemFilter.Show_No:
                    return value == VerdictValue.No;
                case AssessmentItemFilter.Show_No_Open:
                    return value == VerdictValue.No || value == VerdictValue.Open;
                case AssessmentItemFilter.Show_No_Open_Yes:
                    return value == VerdictValue.No || value == VerdictValue.Open || value == VerdictValue.Yes;
                // A filter value not listed above excludes every requirement, which leaves the
                // report list empty.
                default:
                    return false;
            }
        }
    }
}
