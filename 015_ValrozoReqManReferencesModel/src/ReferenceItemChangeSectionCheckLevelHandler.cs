/*
 * Keeps reference-item links to requirements consistent when a section's check level changes. At
 * Level1 links sit on the section itself, at Level2 on its ExtractChildItems, and at Level3 on its
 * QuestionDescendantItems. ChangeLevel picks the source requirements and a mapping for each level
 * pair. ConvertDown then relinks each item from a requirement to that requirement's children, and
 * ConvertUp relinks it to one new parent, in both cases through the repository.
 * ChangingLevelRequiresBreakingChanges reports whether any link exists at the current level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.References.Model
{
	public class ReferenceItemChangeSectionCheckLevelHandler : IChangeSectionCheckLevelHandler
	{
		private readonly IReferenceItemRepository referenceItemRepository;

		public ReferenceItemChangeSectionCheckLevelHandler(IReferenceItemRepository referenceItemRepository)
		{
			Contract.Requires(referenceItemRepository != null, "referenceItemRepository is null.");

			this.referenceItemRepository = referenceItemRepository;
		}

		public void ChangeLevel(Requirement requirement, SectionCheckLevel currentLevel, SectionCheckLevel newLevel)
		{
			Contract.Requires(requirement != null, "requirement is null.");

			// Both mappings ignore their argument and return the section requirement, so moving up
			// to Level1 gathers every link onto the section.
			var questionRequirementToReferenceRequirement = new Func<Requirement, RequirementBase>(questionRequirement => requirement);
			var extractRequirementToReferenceRequirement = new Func<Requirement, RequirementBase>(extractRequirement => requirement);

			// With equal levels there is nothing to move.
			if (currentLevel == newLevel)
			{
				
			}
			else if (currentLevel == SectionCheckLevel.Level1 && (newLevel == SectionCheckLevel.Level2))
			{
				var sectionRequirements = new[] { requirement };
				// Example: for a section S with extracts E1 and E2 and an item linked to S, the
				// item ends up linked to E1 and E2 and no longer to S.
				ConvertDown(
					sectionRequirements,
					sectionRequirement => sectionRequirement.ExtractChildItems
				);
			}
			else if (currentLevel == SectionCheckLevel.Level1 && (newLevel == SectionCheckLevel.Level3))
			{
				var sectionRequirements = new[] { requirement };
				ConvertDown(
					sectionRequirements,
					sectionRequirement => sectionRequirement.QuestionDescendantItems
				);
			}
			else if (currentLevel == SectionCheckLevel.Level2 && newLevel == SectionCheckLevel.Level3)
			{
				var extractRequirements = requirement.ExtractChildItems;
				ConvertDown(
					extractRequirements,
					extract => extract.QuestionDescendantItems
				);
			}
			else if (currentLevel == SectionCheckLevel.Level2 && newLevel == SectionCheckLevel.Level1)
			{
				var extractRequirements = requirement.ExtractChildItems;
				ConvertUp(
					extractRequirements,
					extractRequirementToReferenceRequirement
				);
			}
			else if (currentLevel == SectionCheckLevel.Level3 && newLevel == SectionCheckLevel.Level1)
			{
				var questionRequirements = requirement.QuestionDescendantItems;
				ConvertUp(
					questionRequirements,
					questionRequirementToReferenceRequirement
				);
			}
			else if (currentLevel == SectionCheckLevel.Level3 && newLevel == SectionCheckLevel.Level2)
			{
				var questionRequirements = requirement.QuestionDescendantItems;
				// Each question's link moves to that question's own Parent rather than to the
				// section.
				ConvertUp(
					questionRequirements,
					questionRequirement => questionRequirement.Parent
				);
			}
			else
			{
				// Reached for any level pair not handled above.
				throw new NotSupportedException("Cannot convert between specified levels");
			}
		}

		public bool ChangingLevelRequiresBreakingChanges(Requirement requirement, SectionCheckLevel currentLevel, SectionCheckLevel newLevel)
		{
			Contract.Requires(requirement != null, "requirement is null.");

			// newLevel is not consulted, so the result is true whenever any item links to a
			// requirement at the current level, even when the two levels are equal.
			switch (currentLevel)
			{
				case SectionCheckLevel.Level1:
					return referenceItemRepository.HasReferenceItemForRequirement(requirement.Id);
				case SectionCheckLevel.Level2:
					return requirement.ExtractChildItems.Any(x => referenceItemRepository.HasReferenceItemForRequirement(x.Id));
				case SectionCheckLevel.Level3:
					return requirement.QuestionDescendantItems.Any(x => referenceItemRepository.HasReferenceItemForRequirement(x.Id));
				default:
					return false;
			}
		}

		private void ConvertDown(IEnumerable<Requirement> requirementsAtCurrentLevel, Func<Requirement, IEnumerable<RequirementBase>> getChildRequirements)
		{
			Contract.Requires(requirementsAtCurrentLevel != null, "requirementsAtCurrentLevel is null.");
			Contract.Requires(getChildRequirements != null, "getChildRequirements is null.");

			// Items are fetched once. Each per-requirement selection is copied with ToArray before
			// links change, so relinking cannot alter the set being walked.
			var allReferenceItems = referenceItemRepository.GetAll();

			foreach (var requirement in requirementsAtCurrentLevel)
			{
				var referenceItems =
					allReferenceItems.
						Where(x => x.RequirementReferences.Any(requirementRef => requirementRef.RefId == requirement.Id)).
						ToArray();

				Array.ForEach(referenceItems, referenceItem =>
				{
					// Children are linked before the old link is removed; if there are no
					// children, the item simply loses this link.
					foreach (var newRequirement in getChildRequirements(requirement))
					{
						referenceItemRepository.AddRequirementReference(referenceItem, newRequirement.Id);
					}

					referenceItemRepository.RemoveRequirementReference(referenceItem, requirement.Id);
				});
			}
		}

		private void ConvertUp(IEnumerable<Requirement> requirementsAtCurrentLevel, Func<Requirement, RequirementBase> getNewParent)
		{
			Contract.Requires(requirementsAtCurrentLevel != null, "requirementsAtCurrentLevel is null.");
			Contract.Requires(getNewParent != null, "getNewParent is null.");

			var allReferenceItems = referenceItemRepository.GetAll();

			foreach (var requirement in requirementsAtCurrentLevel)
			{
				var referenceItems =
					allReferenceItems.
						Where(x => x.RequirementReferences.Any(references => references.RefId == requirement.Id)).
						ToArray();

				Array.ForEach(referenceItems, referenceItem =>
				{
					// This runs once per child link, so an item linked to two siblings gets
					// AddRequirementReference called twice for their shared parent.
					referenceItemRepository.AddRequirementReference(referenceItem, getNewParent(requirement).Id);
					referenceItemRepository.RemoveRequirementReference(referenceItem, requirement.Id);
				});
			}
		}
	}
}
