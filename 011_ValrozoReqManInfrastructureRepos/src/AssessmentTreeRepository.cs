/*
 * Builds an in-memory requirement tree from the first section root set of the library context and
 * writes the user's levels and verdicts back to the project context. GetRequirements walks the
 * section tree once through ProcessItem and ProcessChildren, and matches each item by id to stored
 * RequirementData for its check level and verdict. The result is cached and shared by the lookup
 * methods and Save. Save rebuilds the stored set from the cached tree. The constructor reads the
 * default and supported check levels from the library manifest.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using Valrozo.Serialization.Xml;
    using Valrozo.ReqMan.Model;
    using Unity;

    public sealed class AssessmentTreeRepository : IRequirementRepository
    {
        private readonly IAssessmentStrategy assessmentStrategy;

        /// <summary>
        /// Stored per-requirement data from the project context. It is created lazily, so the
        /// context is not queried until GetRequirements or Save needs it.
        /// </summary>
        private readonly Lazy<RootSet<RequirementData>> requirements;

        /// <summary>
        /// Section roots from the library context. Only the first one is used as the tree root.
        /// </summary>
        private readonly Lazy<RootSet<SectionData>> sections;

        /// <summary>
        /// Root of the built tree, which is shared by every lookup and by Save. It stays null until
        /// a section exists, so GetRequirements retries the build on each call until then.
        /// </summary>
        private Requirement cachedRootRequirement;

        /// <summary>
        /// Check level given to sections that have no stored RequirementData. It is set from the
        /// manifest during construction.
        /// </summary>
        private SectionCheckLevel defaultCheckLevel;

        private SectionCheckLevel supportedCheckLevels;

        public AssessmentTreeRepository(
            [Dependency("LibraryContext")]
            IDataContext libraryContext, 
            [Dependency("ProjectContext")]
            IDataContext projectContext, 
            IAssessmentStrategy assessmentStrategy, 
            ILibraryMetaInformationRepository libraryMetaInformationRepository)
        {
            Contract.Requires<ArgumentNullException>(libraryContext != null, "libraryContext is null.");
            Contract.Requires<ArgumentNullException>(projectContext != null, "projectContext is null.");
            Contract.Requires<ArgumentNullException>(assessmentStrategy != null, "assessmentStrategy is null.");
            Contract.Requires<ArgumentNullException>(libraryMetaInformationRepository != null, "libraryMetaInformationRepository is null.");

            this.requirements = new Lazy<RootSet<RequirementData>>(() => projectContext.GetRootSet<RequirementData>());
            this.sections = new Lazy<RootSet<SectionData>>(() => libraryContext.GetRootSet<SectionData>());
            this.assessmentStrategy = assessmentStrategy;

            // The manifest is read eagerly, so both check-level fields are set before any other
            // member runs.
            this.ReadDataFromLibraryManifest(libraryMetaInformationRepository.GetManifest());
        }

        public SectionCheckLevel SupportedCheckLevels
        {
            get
            {
                return this.supportedCheckLevels;
            }
        }

        public Requirement GetFirstEditableRequirement()
        {
            var rootRequirement = this.GetRequirements();

            if (rootRequirement == null)
            {
                return null;
            }

            // Picks the first leaf section, meaning a section with no child sections, in the order
            // DescendantsAndSelfByType yields them. Questions and extracts are skipped by the type
            // check.
            var firstEditableRequirement =
                rootRequirement.DescendantsAndSelfByType<Requirement>()
                               .FirstOrDefault(x => x.RequirementType == RequirementType.Section && !x.HasChildSections);

            return firstEditableRequirement;
        }

        public Requirement GetRequirement(string id)
        {
            var rootRequirements = this.GetRequirements();

            // The first node whose id matches is cast with as, so a match that is not a
            // Requirement gives null, just as no match does.
            return rootRequirements != null
                       ? rootRequirements.DescendantsAndSelf.FirstOrDefault(x => x.Id == id) as Requirement
                       : null;
        }

        public Requirement GetRequirements()
        {
            if (this.cachedRootRequirement == null)
            {
                var section = this.sections.Value.FirstOrDefault();
                if (section != null)
                {
                    // The whole tree is built here in one recursive pass. Later changes to the
                    // stored data are not picked up once the tree is cached.
                    this.cachedRootRequirement = ProcessItem(
                        section, this.requirements.Value, this.defaultCheckLevel);
                }
            }

            return this.cachedRootRequirement;
        }

        public VerdictViewPort GetVerdictViewPort(string id)
        {
            return new VerdictViewPort(this.assessmentStrategy, this.GetRequirement(id));
        }

        public void Save()
        {
            // If the tree was never built, Save returns early and the stored set is left as it was
            // instead of being cleared.
            if (this.cachedRootRequirement == null)
            {
                return;
            }

            // Only the first verdict of a requirement is stored. With no verdict, the
            // RequirementData carries a null Verdict.
            Func<Requirement, VerdictData> getVerdictData =
                requirement =>
            {
                var verdict = requirement.Verdicts.FirstOrDefault();
                if (verdict != null)
                {
                    return new VerdictData
                        {
                            Value = verdict.Value.Id,
                            Description = verdict.Description
                        };
                }

                return null;
            };

            // This query is deferred and runs in the loop below after Clear. That order works
            // because the query reads the cached tree and not the stored set.
            var firstLevel = from requirement in this.cachedRootRequirement.DescendantsAndSelfByType<Requirement>()
                             where requirement.HasData
                             select
                                 new RequirementData
                                     {
                                         RequirementId = requirement.Id,
                                         Level = requirement.SectionCheckLevel,
                                         Verdict = getVerdictData(requirement)
                                     };

            var persistentRequirements = this.requirements.Value;
            // The stored set is replaced in full, so a requirement whose HasData is false loses
            // any row it had before.
            persistentRequirements.Clear();

            foreach (var data in firstLevel)
            { 
                persistentRequirements.Add(data);
            }
        }

        /// <summary>
        /// The manifest values 2 and 3 map to Level2 and Level3. Any other value, including 0 or
        /// 1, gives Level1.
        /// </summary>
        private static SectionCheckLevel GetDefaultCheckLevelFromManifest(int value)
        {
            switch (value)
            {
                case 2:
                    return SectionCheckLevel.Level2;
                case 3:
                    return SectionCheckLevel.Level3;
                default:
                    return SectionCheckLevel.Level1;
            }
        }

        /// <summary>
        /// Sections use their stored level, or the manifest default when no data is stored. Any
        /// other requirement type always gets None.
        /// </summary>
        private static SectionCheckLevel GetSectionCheckLevel(
            RequirementType requirementType, RequirementData requirementData, SectionCheckLevel defaulCheckLevel)
        {
            if (requirementType == RequirementType.Section)
            { 
                return requirementData == null ? defaulCheckLevel : requirementData.Level;
            }

            return SectionCheckLevel.None;
        }

        /// <summary>
        /// Uses the same mapping as the default level: a count of 3 gives Level3, and 0, 1 or any
        /// unknown value gives Level1.
        /// </summary>
        private static SectionCheckLevel GetSupportedCheckLevelsFromManifest(int value)
        {
            switch (value)
            {
                case 2:
                    return SectionCheckLevel.Level2;
                case 3:
                    return SectionCheckLevel.Level3;
                default:
                    return SectionCheckLevel.Level1;
            }
        }

        private static Verdict GetVerdict(RequirementData requirementData)
        {
            if (requirementData == null || requirementData.Verdict == null)
            {
                return null;
            }

            // An unparsable stored value gives null and falls back to Open. For example, a stored
            // value that is not known to VerdictValue still yields a verdict with its description
            // kept and an Open value.
            var value = VerdictValue.TryParse(requirementData.Verdict.Value);
            var description = requirementData.Verdict.Description;

            return new Verdict { Value = value ?? VerdictValue.Open, Description = description };
        }

        private static RequirementData GetVerdictData(string requirementId, RootSet<RequirementData> persistentData)
        {
            // A linear scan that runs once per tree item. If several rows share an id, only the
            // first one is used.
            return persistentData.FirstOrDefault(x => x.RequirementId == requirementId);
        }

        private static void ProcessChildren(
            IEnumerable<IAssessmentTreeItem> children, 
            RootSet<RequirementData> persistentData, 
            Action<RequirementChildBase> doWithChildRequirement, 
            SectionCheckLevel defaulCheckLevel)
        {
            foreach (var child in children)
            { 
                // Items that only group their children become no node of their own. Their children
                // are flattened into the nearest ancestor that does produce a requirement.
                if (child.OnlyProcessChildren)
                {
                    ProcessChildren(child.Children, persistentData, doWithChildRequirement, defaulCheckLevel);
                }
                else
                {
                    var childRequirement = ProcessItem(child, persistentData, defaulCheckLevel);
                    doWithChildRequirement(childRequirement);
                }
            }
        }

        private static Requirement ProcessItem(
            IAssessmentTreeItem assessmentTreeItem, 
            RootSet<RequirementData> persistentData, 
            SectionCheckLevel defaulCheckLevel)
        {
            // Grouping-only items must go through ProcessChildren. A first section marked this way
            // would make GetRequirements throw.
            if (assessmentTreeItem.OnlyProcessChildren)
            {
                throw new InvalidOperationException();
            }

            var requirementId = assessmentTreeItem.Id;
            var requirementData = GetVerdictData(requirementId, persistentData);
            var sectionCheckLevel =
                GetSectionCheckLevel(assessmentTreeItem.RequirementType, requirementData, defaulCheckLevel);

            var requirement = new Requirement(sectionCheckLevel)
                {
                    Id = requirementId, 
                    RequirementType = assessmentTreeItem.RequirementType
                };

            var verdict = GetVerdict(requirementData);
            if (verdict != null)
            {
                requirement.Add(verdict);
            }

            if (assessmentTreeItem.Children != null)
            {
                // A null Children means a leaf. Each child requirement is added to this
                // requirement through the callback.
                ProcessChildren(assessmentTreeItem.Children, persistentData, x => requirement.Add(x), defaulCheckLevel);
            }

            return requirement;
        }

        private void ReadDataFromLibraryManifest(LibraryManifest manifest)
        {
            // The manifest is required because both check levels are derived from its two integer
            // fields.
            Contract.Requires(manifest != null, "manifest is null.");

            this.defaultCheckLevel = GetDefaultCheckLevelFromManifest(manifest.AssessmentDefaultCheckLevel);
            this.supportedCheckLevels = GetSupportedCheckLevelsFromManifest(manifest.AssessmentCheckLevelCount);
        }
    }
}
