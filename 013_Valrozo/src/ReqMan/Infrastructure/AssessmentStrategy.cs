/*
 * Works out verdicts for a tree of requirements and decides which requirements may receive a
 * verdict. GetVerdictValue enters the recursive GetVerdict, which picks one of three ways to get a
 * result: the requirement's own verdicts (GetDirectVerdict), its children's computed verdicts
 * (GetIndirectVerdict), or both merged (GetMixedVerdict). The choice depends on the requirement
 * type and on the section check level of the requirement itself, if it is a section, or of its
 * section ancestor. Each way of getting a result ranks verdicts the same way: No beats Open, Open
 * beats the rest, all Informative gives Informative, only NA or Informative gives NA, and anything
 * else gives Yes.
 */
namespace Valrozo.ReqMan.Infrastructure {
    using System;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using ReqMan.Model;

    /// <summary>
    /// Represents the assessment strategy
    /// </summary>
    public class AssessmentStrategy : IAssessmentStrategy {
        public bool CanAssessSection(Requirement requirement) {
            if (requirement == null || requirement.RequirementType != RequirementType.Section) {
                return false;
            }
            // A section with no extract children cannot be assessed, so a null, non-section or
            // childless requirement returns false.
            if (requirement.ExtractChildItems.Any()) {
                return true;
            }
            return false;
        }

        public bool CanSetVerdict(Requirement requirement) {
            if (requirement == null) {
                return false;
            }
            // For a non-section requirement this is its first section ancestor, and First throws
            // InvalidOperationException when there is none.
            Requirement applicableRequirement = this.SearchSelfAndAnchestorsForSectionRequirement(requirement);
            // At Level1 only a section that has extract children takes a verdict itself.
            if (applicableRequirement.SectionCheckLevel == SectionCheckLevel.Level1 &&
                requirement.RequirementType == RequirementType.Section && requirement.HasExtractChildItems) {
                return true;
            }
            if (applicableRequirement.SectionCheckLevel == SectionCheckLevel.Level2 &&
                 requirement.RequirementType == RequirementType.Extract) {
                // if section check level is equal to 2, verdicts are allowed only
                // for requirements, not for sections
                return true;
            }
            if (requirement.RequirementType == RequirementType.Question) {
                // notes can be assessed normally in any case
                return true;
            }
            // For example, an extract under a Level1 or Level3 section lands here, because its
            // verdict is not set directly.
            return false;
        }

        public string GetVerdictDescription(Requirement requirement) {
            if (requirement == null) {
                return null;
            }
            // Only the first verdict's description is used; a requirement with no verdicts yields
            // null.
            Verdict verdict = requirement.Verdicts.FirstOrDefault();
            if (verdict == null) {
                return null;
            }
            return verdict.Description;
        }

        public VerdictValue GetVerdictValue(Requirement requirement) {
            return this.GetVerdict(requirement);
        }

        /// <summary>
        /// Returns direct verdict value for the given requirement
        /// </summary>
        /// <param name="requirement">The requirement for which to return direct verdict</param>
        private VerdictValue GetDirectVerdict(Requirement requirement) {
            if (requirement == null) {
                return VerdictValue.Informative;
            }
            int verdictCount = requirement.GetOwnVerdictCount();
            // With no own verdicts the requirement is still Open. Example: own verdicts {Yes, NA,
            // Informative} have no No or Open, are not all Informative, and NA plus Informative is
            // 2, not 3, so the result is Yes; {NA, Informative} gives NA.
            if (verdictCount == 0) {
                return VerdictValue.Open;
            }
            if (requirement.GetOwnVerdictCount(VerdictValue.No) > 0) {
                return VerdictValue.No;
            }
            if (requirement.GetOwnVerdictCount(VerdictValue.Open) > 0) {
                return VerdictValue.Open;
            }
            if (requirement.GetOwnVerdictCount(VerdictValue.Informative) == verdictCount) {
                // all requirement verdicts are informative
                return VerdictValue.Informative;
            }
            if (requirement.GetOwnVerdictCount(VerdictValue.NA) + requirement.GetOwnVerdictCount(VerdictValue.Informative) == verdictCount) {
                // all requirement verdicts are N/A or informative - verdict is N/A
                return VerdictValue.NA;
            }
            return VerdictValue.Yes;
        }

        /// <summary>
        /// Returns indirect verdict value for the given requirement
        /// </summary>
        /// <param name="requirement">The requirement for which to return indirect verdict</param>
        private VerdictValue GetIndirectVerdict(Requirement requirement) {
            if (requirement == null) {
                return VerdictValue.Informative;
            }
            // noCount counts children whose verdict is Open, and requirementCount counts all
            // children so the totals below can be compared with it.
            int informativeCount = 0, noCount = 0, yesCount = 0, naCount = 0, requirementCount = 0;
            foreach (Requirement child in requirement.Requirements) {
                requirementCount++;
                // Recursion: each child's verdict is itself derived through GetVerdict, so results
                // roll up from the leaves.
                VerdictValue verdict = this.GetVerdict(child);
                if (verdict == VerdictValue.No) {
                    // The first No child ends the loop, and the remaining children are not
                    // evaluated.
                    return VerdictValue.No;
                }
                if (verdict == VerdictValue.Open) {
                    noCount++;
                } else if (verdict == VerdictValue.NA) {
                    naCount++;
                } else if (verdict == VerdictValue.Yes) {
                    yesCount++;
                } else if (verdict == VerdictValue.Informative) {
                    informativeCount++;
                } else {
                    // Any VerdictValue outside the five handled ones throws, so a new enum member
                    // must be added here.
                    throw new InvalidOperationException("Unknown value for verdict");
                }
            }
            if (noCount > 0) {
                return VerdictValue.Open;
            }
            // A requirement with no children has both counts at 0, so it comes out Informative.
            if (requirementCount == informativeCount) {
                // all requirement verdicts are informative
                return VerdictValue.Informative;
            }
            if (requirementCount == naCount + informativeCount) {
                // all requirement verdicts are N/A or informative - verdict is N/A
                return VerdictValue.NA;
            }
            return VerdictValue.Yes;
        }

        /// <summary>
        /// Returns mixed verdict value for the given requirement
        /// </summary>
        /// <param name="requirement">
        /// The requirement for which to return mixed verdict
        /// </param>
        private VerdictValue GetMixedVerdict(Requirement requirement) {
            if (requirement == null) {
                // A null requirement gives NA here, while the other helpers give Informative.
                return VerdictValue.NA;
            }
            VerdictValue directVerdict = this.GetDirectVerdict(requirement);
            VerdictValue indirectVerdict = this.GetIndirectVerdict(requirement);
            if (directVerdict == VerdictValue.No || indirectVerdict == VerdictValue.No) {
                return VerdictValue.No;
            }
            if (directVerdict == VerdictValue.Open || indirectVerdict == VerdictValue.Open) {
                return VerdictValue.Open;
            }
            // Example: direct NA with indirect Informative gives NA, and direct Yes with indirect
            // Informative gives Yes.
            if (directVerdict == VerdictValue.Informative && indirectVerdict == VerdictValue.Informative) {
                return VerdictValue.Informative;
            }
            if ((directVerdict == VerdictValue.NA || directVerdict == VerdictValue.Informative) &&
                (indirectVerdict == VerdictValue.NA || indirectVerdict == VerdictValue.Informative)) {
                return VerdictValue.NA;
            }
            return VerdictValue.Yes;
        }

        private VerdictValue GetVerdict(Requirement requirement) {
            if (requirement == null) {
                return VerdictValue.Informative;
            }
            if (requirement.RequirementType == RequirementType.Section) {
                if (requirement.HasExtractChildItems) {
                    // if section has explicitly specified child goals - base verdict on
                    // verdicts of these child goals only!
                    if (requirement.SectionCheckLevel == SectionCheckLevel.Level1) {
                        // A Level1 section with extract children but no child sections skips this
                        // branch and falls through to the direct verdict.
                        if (requirement.HasChildSections) {
                            // first level section check - mixed verdict
                            return this.GetMixedVerdict(requirement);
                        }
                    }
                    else {
                        // At any level other than Level1, a section with extract children is
                        // judged by its children only.
                        return this.GetIndirectVerdict(requirement);
                    }
                }
                else {
                    if (requirement.HasChildSections) {
                        return this.GetIndirectVerdict(requirement);
                    }
                    // A section that has children but neither extract children nor child sections
                    // falls through to the direct verdict.
                    if (!requirement.HasChildren) {
                        return VerdictValue.Informative;
                    }
                }
            }
            else if (requirement.RequirementType == RequirementType.Extract) {
                // An extract's own verdicts are ignored when its section is at Level3; at other
                // levels it uses the direct verdict below.
                if (this.SearchSelfAndAnchestorsForSectionRequirement(requirement).SectionCheckLevel ==
                    SectionCheckLevel.Level3) {
                    // if section check is set to 3rd level - then requirement's verdict is
                    // limited to indirect verdict.
                    return this.GetIndirectVerdict(requirement);
                }
            }
            // Questions, and any case that no branch above handles, use the requirement's own
            // verdicts.
            return this.GetDirectVerdict(requirement);
        }

        private Requirement SearchSelfAndAnchestorsForSectionRequirement(Requirement requirement) {
            if (requirement.RequirementType != RequirementType.Section) {
                // Takes the first section returned by AnchestorsByType, and throws if the
                // requirement has no section ancestor.
                return requirement.AnchestorsByType<Requirement>().Where(x => x.RequirementType == RequirementType.Section).First();
            }
            return requirement;
        }
    }
}
