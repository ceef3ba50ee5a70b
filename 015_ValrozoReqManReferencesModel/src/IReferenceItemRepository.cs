/*
 * Declares the storage contract for reference items: creating and duplicating them, listing all,
 * image or non-image ones, and adding or removing their links to requirements by id.
 */
using System.Collections.Generic;

namespace Valrozo.ReqMan.References.Model
{
	public interface IReferenceItemRepository
	{
		void AddRequirementReference(ReferenceItem referenceItem, string requirementId);
		ReferenceItem Create(string requirementId, bool isImage);
		ReferenceItem CreateDuplicate(ReferenceItem original, string newRequirementId = null);
		ICollection<ReferenceItem> GetAll();
		IEnumerable<ReferenceItem> GetImages();
		IEnumerable<ReferenceItem> GetNonImage();
		bool HasReferenceItemForRequirement(string requirementId);
		IEnumerable<ReferenceItem> ReferenceItemsForRequirement(string requirementId);
		void RemoveRequirementReference(ReferenceItem referenceItem, string requirementId);
	}
}
