using System.Diagnostics.Contracts;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    ///  Helper Class, so the Storing Option data gets handled always before commiting the project.
    /// </summary>
    public sealed class ReportOptionsRepositoryCommitter : IDataStoreHelper
    {
        private readonly IReportOptionsRepository reportOptionsRespository;

        /// <summary>
        /// Creates a new instance of <see cref="ReportOptionsRepositoryCommitter"/>.
        /// </summary>
        /// <param name="reportOptionsRespository">The report options repository.</param>
        public ReportOptionsRepositoryCommitter(IReportOptionsRepository reportOptionsRespository)
        {
            // Save must run before commit because only OptionalBlockData is serialized, not
            // OptionalBlocks.
            Contract.Requires(reportOptionsRespository != null, "reportOptionsRespository is null.");
            this.reportOptionsRespository = reportOptionsRespository;
        }

        /// <summary>
        /// Copies the block selection into OptionalBlockData so the commit writes the current
        /// state.
        /// </summary>
        public void BeforeCommit()
        {
            this.reportOptionsRespository.Save();
        }
    }
}
