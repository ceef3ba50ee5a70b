/*
 * Turns every item from the reference repository into a ReferenceReportItem and hands the
 * reporting layer the whole set as an array under the "Reference" key. The repository comes in
 * through the constructor, and GetData queries it again on each call.
 */
using System.Diagnostics.Contracts;
using System.Linq;
using Valrozo.ReqMan.Reporting;
using Valrozo.ReqMan.References.Model;

namespace Valrozo.ReqMan.References
{
    public class ReferenceReportDataProvider : IReportDataProvider
    {
        /// <summary>
        /// GetKey returns this constant, so the key a caller reads from the class and the one it
        /// gets from the instance always match.
        /// </summary>
        public const string Key = "Reference";

        private readonly IReferenceItemRepository referenceItemRepository;

        public ReferenceReportDataProvider(IReferenceItemRepository referenceItemRepository)
        {
            // States that a null repository is not allowed.
            Contract.Requires(referenceItemRepository != null);
            
            this.referenceItemRepository = referenceItemRepository;
        }

        public object GetData()
        {
            // ToArray runs the query at once, so callers get a fixed array instead of a lazy
            // sequence over the repository; a missing ReferenceType becomes a null type name, and
            // each item keeps only the RefId values of its requirement references.
            return referenceItemRepository.GetAll()
                .Select(referenceItem =>
                        new ReferenceReportItem(
                            referenceItem.Id,
                            referenceItem.AbsoluteLocalPath,
                            referenceItem.GetFileName(),
                            referenceItem.Name,
                            referenceItem.Description,
                            referenceItem.ReferenceType != null ? referenceItem.ReferenceType.Name : null,
                            referenceItem.RequirementsDisplayText,
                            referenceItem.Author,
                            referenceItem.PublicationNumber,
                            referenceItem.Year,
                            referenceItem.Publisher,
                            referenceItem.DocumentSection,
                            referenceItem.URL,
                            referenceItem.IsImage,
                            referenceItem.RequirementReferences.Select(x => x.RefId).ToArray()))
                .ToArray();
        }

        public string GetKey()
        {
            return Key;
        }
    }
}
