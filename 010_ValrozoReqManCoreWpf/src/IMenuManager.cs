/*
 * Declares how the menu receives its commands. Each Link method takes an ICommand for one menu
 * entry, and some also take the data that entry needs: an ExportCommandParameter for export
 * formats, or the recent-files service and a maximum item count. Two setters push section
 * check-level state into the menu. ModelFilterMode names two filtering approaches, a
 * collection-view predicate or filter criteria.
 */
using System.Windows.Input;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;


namespace Valrozo.ReqMan.Core.Wpf
{
    #region Enumerations

    public enum ModelFilterMode
    {
        CollectionViewFilterPredicate,
        FilterCriteria
    }

    #endregion

    public interface IMenuManager
    {
        void LinkAboutCommand(ICommand command);

        void LinkCloseCommand(ICommand command);

        void LinkExitCommand(ICommand command);

        void LinkNavigateHomeTopicCommand(ICommand command);

        void LinkCollapseTocCommand(ICommand command);

        void LinkExpandTocCommand(ICommand command);

        void LinkNavigateNextCommand(ICommand command);

        void LinkNavigateNextTopicCommand(ICommand command);

        void LinkNavigatePreviousCommand(ICommand command);

        void LinkNavigatePreviousTopicCommand(ICommand command);

        void LinkExportCommand(ICommand command);

        /// <summary>
        /// The Word, PDF and other export links take an ExportCommandParameter alongside the
        /// command, unlike the plain and web page export links.
        /// </summary>
        void LinkExportToOtherCommand(ICommand command, ExportCommandParameter parameter);

        void LinkExportToPdfCommand(ICommand command, ExportCommandParameter parameter);

        void LinkExportToWebPageCommand(ICommand command);

        void LinkExportToWord2007Command(ICommand command, ExportCommandParameter parameter);

        void LinkExportToWord972003Command(ICommand command, ExportCommandParameter parameter);

        void LinkNewCommand(ICommand command);

        void LinkOpenCommand(ICommand command);

        /// <summary>
        /// Besides the command, the recent-files link takes the service that holds the list and a
        /// cap on how many entries to show.
        /// </summary>
        void LinkOpenRecentUsedFileCommand(ICommand command, RecentUsedFilesService recentUsedFilesService,
            int maximumItems);

        void LinkOptionCommand(ICommand command);

        void LinkPrintCommand(ICommand command);

        void LinkPrintPreviewCommand(ICommand command);

        void LinkRegisterCommand(ICommand command);

        void LinkSaveAsCommand(ICommand command);

        void LinkSaveCommand(ICommand command);

        void LinkSetAssessmentLevelOfSubRequirementsCommands(ICommand command);

        void LinkSetLevelCommands(ICommand command);

        void LinkResetCommand(ICommand command);

        void LinkResetSubRequirementCommands(ICommand command);

        void LinkHelpCommand(ICommand command);

        void LinkLegalNoticesCommand(ICommand command);

        void SetAssessmentLevelValue(SectionCheckLevel level);

        /// <summary>
        /// Takes the supported check levels, which control the visibility of level-change items,
        /// whereas SetAssessmentLevelValue sets a single current level.
        /// </summary>
        void SetVisibilityOfChangeChecklevelItems(SectionCheckLevel supportedCheckLevels);
    }
}
