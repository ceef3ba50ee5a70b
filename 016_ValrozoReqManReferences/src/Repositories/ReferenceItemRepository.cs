/*
 * The project's references are read once, on first use of any query, and kept in one collection.
 * While loading, each item gets a full local path from its relative path and a display text for
 * the requirements it cites. Every later change to an item's cited requirements recomputes that
 * text through the title repository, so it stays in step. Create and CreateDuplicate build items
 * without adding them to the collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using Unity;
using Valrozo.ReqMan.Model;
using Valrozo.ReqMan.References.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.References.Repositories
{
    /// <summary>
    /// The references of a project, kept in the project file. A local copy is stored by its path
    /// relative to the project folder and found again below the folder the project is opened from.
    /// </summary>
    public sealed class ReferenceItemRepository : IReferenceItemRepository
    {
        /// <summary>
        /// Supplies the stored references and the project file name that relative paths are
        /// resolved against.
        /// </summary>
        private readonly IDataContext projectContext;
        /// <summary>
        /// Load runs on the first read of Value, so building the repository does not read the
        /// project. Every later read returns the same collection.
        /// </summary>
        private readonly Lazy<ICollection<ReferenceItem>> referenceItems;
        private readonly ITitleRepository titleRepository;

        public ReferenceItemRepository([Dependency("ProjectContext")] IDataContext projectContext, ITitleRepository titleRepository)
        {
            Contract.Requires(projectContext != null, "projectContext is null.");
            Contract.Requires(titleRepository != null, "titleRepository is null.");

            this.projectContext = projectContext;
            this.titleRepository = titleRepository;
            this.referenceItems = new Lazy<ICollection<ReferenceItem>>(Load);
        }

        #region IReferenceItemRepository Members

        public void AddRequirementReference(ReferenceItem referenceItem, string requirementId)
        {
            Contract.Requires(referenceItem != null, "referenceItem is null.");
            Contract.Requires(!string.IsNullOrEmpty(requirementId), "requirementId is null or empty.");

            // A requirement is cited once, however often it is added.
            if (referenceItem.RequirementReferences.Any(x => x.RefId == requirementId))
                return;

            // Adding the reference and then recomputing the text keeps RequirementsDisplayText
            // matching the list.
            referenceItem.RequirementReferences.Add(new RequirementReference { RefId = requirementId });
            UpdateRequirementsDisplayText(referenceItem);
        }

        public ReferenceItem Create(string requirementId, bool isImage)
        {
            // The new item is not added here: the list it is shown in adds it when the user keeps it.
            var referenceItem = new ReferenceItem { Id = Guid.NewGuid().ToString(), IsImage = isImage };
            // With a null or empty id, the new item cites no requirement and its display text
            // stays unset.
            if (!string.IsNullOrEmpty(requirementId))
                AddRequirementReference(referenceItem, requirementId);

            return referenceItem;
        }

        public ReferenceItem CreateDuplicate(ReferenceItem original, string newRequirementId = null)
        {
            Contract.Requires(original != null, "original is null.");

            // A fresh Id keeps the copy a separate entity. The absolute path is copied as well, so
            // the copy points at the same local file without a reload.
            var duplicate = new ReferenceItem
            {
                Id = Guid.NewGuid().ToString(),
                IsImage = original.IsImage,
                Name = original.Name,
                Description = original.Description,
                AbsoluteLocalPath = original.AbsoluteLocalPath,
                RelativeLocalPath = original.RelativeLocalPath,
                OriginalFilePath = original.OriginalFilePath,
                ReferenceType = original.ReferenceType,
                Author = original.Author,
                PublicationNumber = original.PublicationNumber,
                Publisher = original.Publisher,
                Year = original.Year,
                DocumentSection = original.DocumentSection,
                URL = original.URL
            };

            // Without a new requirement the copy cites what the original cites.
            if (string.IsNullOrEmpty(newRequirementId))
            {
                // Each reference is cloned rather than the list being shared, so changes to the
                // copy's citations go through its own list.
                foreach (var requirementReference in original.RequirementReferences)
                    duplicate.RequirementReferences.Add(requirementReference.Clone());
            }
            else
            {
                // The copy cites only the new requirement and drops the original's citations.
                duplicate.RequirementReferences.Add(new RequirementReference { RefId = newRequirementId });
            }

            // The copy has its own citation list, so its text is computed from that list.
            UpdateRequirementsDisplayText(duplicate);
            return duplicate;
        }

        public ICollection<ReferenceItem> GetAll()
        {
            // The live collection: items added to or removed from it are saved with the project.
            return referenceItems.Value;
        }

        public IEnumerable<ReferenceItem> GetImages()
        {
            // A deferred query over the live collection. Each enumeration shows the current
            // contents, items added later included.
            return referenceItems.Value.Where(x => x.IsImage);
        }

        public IEnumerable<ReferenceItem> GetNonImage()
        {
            return referenceItems.Value.Where(x => !x.IsImage);
        }

        public bool HasReferenceItemForRequirement(string requirementId)
        {
            return ReferenceItemsForRequirement(requirementId).Any();
        }

        public IEnumerable<ReferenceItem> ReferenceItemsForRequirement(string requirementId)
        {
            // An item appears once, however many of its references carry the id.
            return referenceItems.Value.Where(x => x.RequirementReferences.Any(y => y.RefId == requirementId));
        }

        public void RemoveRequirementReference(ReferenceItem referenceItem, string requirementId)
        {
            Contract.Requires(referenceItem != null, "referenceItem is null.");

            // The matches are copied to an array first, so removing them does not change the
            // sequence being enumerated. Every duplicate of the id is removed. If the id is not
            // cited, nothing is removed, but the text is still recomputed.
            foreach (var requirementReference in referenceItem.RequirementReferences.Where(x => x.RefId == requirementId).ToArray())
                referenceItem.RequirementReferences.Remove(requirementReference);

            UpdateRequirementsDisplayText(referenceItem);
        }

        #endregion

        private ICollection<ReferenceItem> Load()
        {
            // The folder comes from the project file's name. For example, with the project file in
            // folder P and the relative path Refs\doc.pdf, the full path becomes P\Refs\doc.pdf.
            var items = projectContext.GetRootSet<ReferenceItem>();
            var projectFolder = Path.GetDirectoryName(projectContext.DataStore.FileName);
            foreach (var referenceItem in items)
            {
                // Items without a relative path keep whatever absolute path they hold. The
                // serializer does not write that path to the file.
                if (!string.IsNullOrEmpty(referenceItem.RelativeLocalPath))
                    referenceItem.AbsoluteLocalPath = Path.Combine(projectFolder, referenceItem.RelativeLocalPath);

                // The display text is not written to the project file, so it has to be built for
                // each item at load time.
                UpdateRequirementsDisplayText(referenceItem);
            }

            return items;
        }

        /// <summary>
        /// The cited requirements by the numbers the checklist shows, e.g. "1.2, 3.A".
        /// </summary>
        private void UpdateRequirementsDisplayText(ReferenceItem referenceItem)
        {
            // Friendly ids are joined in the order of RequirementReferences. An item that cites
            // nothing gets an empty string.
            referenceItem.RequirementsDisplayText = string.Join(
                ", ",
                referenceItem.RequirementReferences.Select(x => titleRepository.GetFriendlyId(x.RefId)));
        }
    }
}
