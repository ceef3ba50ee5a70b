/*
 * Implements IMenuManager for view model tests that have no main menu. Only the two level members
 * keep state: the last level shown and the supported levels, which tests read back after a command
 * runs. Every Link method accepts its arguments and does nothing, so view models can hand over
 * their commands at construction without a real menu.
 */
namespace Valrozo.ReqMan.Core.Wpf.Tests
{
    using System.Windows.Input;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Infrastructure.UI;
    using Valrozo.ReqMan.Model;

    /// <summary>
    /// The main menu as the view models see it: keeps the level it is told to show.
    /// </summary>
    internal sealed class MenuRecorder : IMenuManager
    {
        /// <summary>
        /// This keeps its default value until a view model calls SetAssessmentLevelValue;
        /// AssessmentTests check it after the level command.
        /// </summary>
        public SectionCheckLevel ShownLevel { get; private set; }

        /// <summary>
        /// Holds the levels last passed for showing the change-level menu items.
        /// </summary>
        public SectionCheckLevel SupportedLevels { get; private set; }

        /// <summary>
        /// Each call overwrites the value, so only the latest level is kept.
        /// </summary>
        public void SetAssessmentLevelValue(SectionCheckLevel level) { ShownLevel = level; }

        public void SetVisibilityOfChangeChecklevelItems(SectionCheckLevel supportedCheckLevels) { SupportedLevels = supportedCheckLevels; }

        /// <summary>
        /// The Link methods ignore the commands that view models hand to the menu, so a test runs a
        /// command on the view model itself, never through this class.
        /// </summary>
        public void LinkAboutCommand(ICommand command) { }
        public void LinkCloseCommand(ICommand command) { }
        public void LinkExitCommand(ICommand command) { }
        public void LinkNavigateHomeTopicCommand(ICommand command) { }
        public void LinkCollapseTocCommand(ICommand command) { }
        public void LinkExpandTocCommand(ICommand command) { }
        public void LinkNavigateNextCommand(ICommand command) { }
        public void LinkNavigateNextTopicCommand(ICommand command) { }
        public void LinkNavigatePreviousCommand(ICommand command) { }
        public void LinkNavigatePreviousTopicCommand(ICommand command) { }
        public void LinkExportCommand(ICommand command) { }
        /// <summary>
        /// The export parameter is ignored along with the command.
        /// </summary>
        public void LinkExportToOtherCommand(ICommand command, ExportCommandParameter parameter) { }
        public void LinkExportToPdfCommand(ICommand command, ExportCommandParameter parameter) { }
        public void LinkExportToWebPageCommand(ICommand command) { }
        public void LinkExportToWord2007Command(ICommand command, ExportCommandParameter parameter) { }
        public void LinkExportToWord972003Command(ICommand command, ExportCommandParameter parameter) { }
        public void LinkNewCommand(ICommand command) { }
        public void LinkOpenCommand(ICommand command) { }
        /// <summary>
        /// The recent-files service and the item limit are ignored as well.
        /// </summary>
        public void LinkOpenRecentUsedFileCommand(ICommand command, RecentUsedFilesService recentUsedFilesService, int maximumItems) { }
        public void LinkOptionCommand(ICommand command) { }
        public void LinkPrintCommand(ICommand command) { }
        public void LinkPrintPreviewCommand(ICommand command) { }
        public void LinkRegisterCommand(ICommand command) { }
        public void LinkSaveAsCommand(ICommand command) { }
        public void LinkSaveCommand(ICommand command) { }
        public void LinkSetAssessmentLevelOfSubRequirementsCommands(ICommand command) { }
        public void LinkSetLevelCommands(ICommand command) { }
        public void LinkResetCommand(ICommand command) { }
        public void LinkResetSubRequirementCommands(ICommand command) { }
        public void LinkHelpCommand(ICommand command) { }
        public void LinkLegalNoticesCommand(ICommand command) { }
    }
}
