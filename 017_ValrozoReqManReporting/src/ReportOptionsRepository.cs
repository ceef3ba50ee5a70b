using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Unity;
using Valrozo.Serialization.Xml;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    /// Handles the loading, creation and saving from the report options.
    /// </summary>
    public sealed class ReportOptionsRepository : IReportOptionsRepository
    {
        private readonly ILibraryMetaInformationRepository checklistMetaInformationRepository;

        /// <summary>
        /// References the plugins, for extending the possible optional block provider, containing the optional blocks.
        /// </summary>
        private readonly IEnumerable<IReporterPlugin> plugins;

        /// <summary>
        /// Reference to the project context for saving and loading the report options.
        /// </summary>
        private readonly IDataContext projectContext;

        /// <summary>
        ///  The options, handled by projects.
        /// </summary>
        private ReportOptions options;

        /// <summary>
        /// Creates a new instance of <see cref="ReportOptionsRepository"/>.
        /// </summary>
        /// <param name="projectContext">The specified project context.</param>
        /// <param name="checklistMetaInformationRepository">Required for fetching default title, sub title.</param>
        /// <param name="plugins">The specified report plugins registered in container.</param>
        public ReportOptionsRepository(
            [Dependency("ProjectContext")] IDataContext projectContext,
            ILibraryMetaInformationRepository checklistMetaInformationRepository, IReporterPlugin[] plugins)
        {
            Contract.Requires<System.ArgumentNullException>(projectContext != null, "projectContext is null.");
            Contract.Requires<System.ArgumentNullException>(checklistMetaInformationRepository != null,
                                                            "checklistMetaInformationRepository is null.");

            this.projectContext = projectContext;
            this.checklistMetaInformationRepository = checklistMetaInformationRepository;
            // A null plugin array is treated as no plugins, so no optional blocks are offered.
            this.plugins = plugins ?? Enumerable.Empty<IReporterPlugin>();
        }

        /// <summary>
        /// Returns the options from memory.
        /// </summary>
        public ReportOptions GetReportOptions()
        {
            // Loaded once and cached; later calls return the same instance until the repository is
            // recreated.
            if (this.options == null)
            {
                this.options = this.projectContext.GetSingleton<ReportOptions>(false);
                if (this.options == null)
                {
                    // A project with no stored options gets defaults, which are also registered in
                    // the project context.
                    this.options = this.CreateNewReportOptions();
                }
                // Runs for both loaded and new options so the block list always matches the
                // current plugins.
                this.SetOptionalBlocks(this.options);
            }

            return this.options;
        }

        /// <summary>
        /// Creates a new instance of <see cref="ReportOptions"/> with some default settings.
        /// </summary>
        /// <returns> The newly created report options.</returns>
        private ReportOptions CreateNewReportOptions()
        {
            var checklistManifest = this.checklistMetaInformationRepository.GetManifest();

            var newOptions = new ReportOptions
                                 {
                                     IncludeMotivationText = true,
                                     IncludeRequirementText = true,
                                     ReportTitle = checklistManifest.ReportingDefaultTitle,
                                     ReportSubTitle = checklistManifest.ReportingDefaultSubTitle,
                                     ReportStatus = ReportOptionsRepositoryResource.ReportStatus
                                 };
            // Registered at once so the next commit stores the defaults even if nothing is edited.
            this.projectContext.SetSingleton(newOptions);
            return newOptions;
        }

        /// <summary>
        /// Sets the optional blocks from providers, checks if the options contain an value for the specified <see cref="OptionalBlock"/> instance.
        /// </summary>
        /// <param name="options">The current report options from the repository.</param>
        private void SetOptionalBlocks(ReportOptions options)
        {
            // Cleared first so repeated calls do not duplicate blocks.
            options.OptionalBlocks.Clear();
            var blocks = this.plugins.SelectMany(p => p.GetOptionalBlocks());
            // Blocks from all plugins are merged and shown by their Order value.
            blocks = blocks.OrderBy(block => block.Order);
            var allBlocks = blocks.ToArray();
            Array.ForEach(
                allBlocks,
                registerdBlock =>
                    {
                        // Default value for options.OptionalBlocks is OptionalBlock.Selected = true;
                        var optionalBlock = options.OptionalBlockData.FirstOrDefault(
                            saved => saved.BlockId == registerdBlock.BlockId);
                        // Blocks with no saved entry, for example from a newly added plugin, start
                        // selected.
                        registerdBlock.Selected = optionalBlock != null
                                                      ? optionalBlock.Selected
                                                      : true;
                        // The plugin's own block instances are stored, so their Selected state is
                        // set in place.
                        options.OptionalBlocks.Add(registerdBlock);
                    });
        }

        /// <summary>
        /// Saves the current readed options to the repository.
        /// </summary>
        public void Save()
        {
            // Nothing to save when options were never loaded.
            if (this.options == null 
                || this.options.OptionalBlocks == null)
            {
                return;
            }

            // Rebuilt from the current blocks, so saved entries for blocks no plugin supplies any
            // more are dropped.
            options.OptionalBlockData.Clear();
            var optionalBlockData = this.options.OptionalBlocks.Select(x => new OptionalBlockData() 
            {
                BlockId = x.BlockId,
                Selected= x.Selected
            }).ToArray();
            Array.ForEach(optionalBlockData,options.OptionalBlockData.Add);
 
        }
    }
}
