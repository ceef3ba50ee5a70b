namespace Valrozo.ReqMan.Infrastructure {
    using System.Linq;
    using Valrozo.Document.Model;
    using Valrozo.Document.Repository;

    /// <summary>
    /// Represents the comments service
    /// </summary>
    public class CommentsService {
        private IDocumentRepository documentRepository;
        private ILinkRepository linkRepository;

        /// <summary>
        /// Initializes a new instance of CommentsService class
        /// </summary>
        /// <param name="documentRepository">The document repository</param>
        /// <param name="linkRepository">The link repository</param>
        public CommentsService(IDocumentRepository documentRepository, ILinkRepository linkRepository) {
            this.linkRepository = linkRepository;
            this.documentRepository = documentRepository;
        }

        /// <summary>
        /// Returns document data with the sections of the document package data for the given sectionId
        /// </summary>
        /// <param name="sectionId">
        /// The section ID for which to return comments
        /// </param>
        public DocumentData GetCommentsForSection(string sectionId) {
            // The array is materialised at once, so later repository changes do not alter the
            // returned data.
            return new DocumentData(this.documentRepository.GetSectionsByLink(sectionId).ToArray());
        }
    }
}
