/*
 * Binds application commands to named DevExpress bar items of the shell's BarManager, and keeps a
 * recent-files submenu in step with a RecentUsedFilesService. Each Link method looks up items by
 * fixed name and sets Command, plus CommandParameter where one is given, so items that share one
 * command are told apart by their parameter. LinkOpenRecentUsedFileCommand stores its arguments,
 * creates a pool of hidden buttons and fills them, then refills them whenever the service reports
 * a RecentUsedFiles change. Two further methods set the check marks and visibility of the level
 * items from a SectionCheckLevel value.
 */
using System;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Core.Wpf
{
    /// <summary>
    /// Every lookup is by name in barManager.Items, so each name used here must already exist there
    /// when its method runs. The recent-file buttons are the only items this class adds itself.
    /// </summary>
    public class MenuManager : IMenuManager
    {
        /// <summary>
        /// Set once in the constructor and read by every other member.
        /// </summary>
        private readonly BarManager barManager;

        /// <summary>
        /// Size of the recent-file button pool. LinkOpenRecentUsedFileCommand rejects negative
        /// values, and SetRecentUsedFileButtons uses it as the upper bound of its hiding loop.
        /// </summary>
        private int maximumItems;

        /// <summary>
        /// Given to every created recent-file button, so all of them run the same command and
        /// differ only by the file path set as their parameter.
        /// </summary>
        private ICommand openRecentUsedFileCommand;

        /// <summary>
        /// Kept so the PropertyChanged handler can read RecentUsedFiles again on each change.
        /// </summary>
        private RecentUsedFilesService recentUsedFilesService;

        public MenuManager(IShell shell)
        {
            if (shell == null)
                throw new ArgumentNullException("shell", "shell is null.");

            // The 'as' cast yields null when the shell's bar manager is not a DevExpress
            // BarManager, and the item lookups in every later call then fail, so the shell must
            // supply that type.
            barManager = shell.GetBarManager() as BarManager;
        }

        public void LinkAboutCommand(ICommand command)
        {
            barManager.Items[@"bAbout"].Command = command;
        }

        public void LinkCloseCommand(ICommand command)
        {
            barManager.Items[@"bClose"].Command = command;
        }

        public void LinkCollapseTocCommand(ICommand command)
        {
            barManager.Items[@"bCollapseTree"].Command = command;
        }

        public void LinkExitCommand(ICommand command)
        {
            barManager.Items[@"bExit"].Command = command;
        }

        public void LinkExpandTocCommand(ICommand command)
        {
            barManager.Items[@"bExpandTree"].Command = command;
        }

        public void LinkExportCommand(ICommand command)
        {
            barManager.Items[@"bsExport"].Command = command;
        }

        public void LinkExportToOtherCommand(ICommand command, ExportCommandParameter parameter)
        {
            barManager.Items[@"bExportToOther"].Command = command;
            // The parameter stays on the item, so one export command can serve several items and
            // read the target format from the parameter it receives.
            barManager.Items[@"bExportToOther"].CommandParameter = parameter;
        }

        public void LinkExportToPdfCommand(ICommand command, ExportCommandParameter parameter)
        {
            barManager.Items[@"bExportToPdf"].Command = command;
            barManager.Items[@"bExportToPdf"].CommandParameter = parameter;
        }

        public void LinkExportToWebPageCommand(ICommand command)
        {
            barManager.Items[@"bExportToWebPage"].Command = command;
        }

        public void LinkExportToWord2007Command(ICommand command, ExportCommandParameter parameter)
        {
            barManager.Items[@"bExportToWord2007"].Command = command;
            barManager.Items[@"bExportToWord2007"].CommandParameter = parameter;
        }

        public void LinkExportToWord972003Command(ICommand command, ExportCommandParameter parameter)
        {
            barManager.Items[@"bExportToWord972003"].Command = command;
            barManager.Items[@"bExportToWord972003"].CommandParameter = parameter;
        }

        public void LinkHelpCommand(ICommand command)
        {
            barManager.Items[@"bHelp"].Command = command;
        }

        public void LinkNavigateHomeTopicCommand(ICommand command)
        {
            barManager.Items[@"bNavigateHomeTopic"].Command = command;
        }

        public void LinkNavigateNextCommand(ICommand command)
        {
            barManager.Items[@"bNavigateNextSection"].Command = command;
        }

        public void LinkNavigateNextTopicCommand(ICommand command)
        {
            barManager.Items[@"bNavigateNextTopic"].Command = command;
        }

        public void LinkNavigatePreviousCommand(ICommand command)
        {
            barManager.Items[@"bNavigatePreviousSection"].Command = command;
        }

        public void LinkNavigatePreviousTopicCommand(ICommand command)
        {
            barManager.Items[@"bNavigatePreviousTopic"].Command = command;
        }

        public void LinkNewCommand(ICommand command)
        {
            barManager.Items[@"bNew"].Command = command;
        }

        public void LinkOpenCommand(ICommand command)
        {
            barManager.Items[@"bOpen"].Command = command;
        }

        /// <summary>
        /// Order matters: the command and maximumItems must be stored before
        /// CreateRecentUsedFileButtons reads them, and the buttons must exist before
        /// SetRecentUsedFileButtons looks them up by name.
        /// </summary>
        public void LinkOpenRecentUsedFileCommand(ICommand command,
                                                  RecentUsedFilesService recentUsedFilesService,
                                                  int maximumItems)
        {
            if (command == null)
                throw new ArgumentNullException("command", "command is null.");

            if (recentUsedFilesService == null)
                throw new ArgumentNullException("recentUsedFilesService", "recentUsedFilesService is null.");

            if (maximumItems < 0)
                throw new ArgumentOutOfRangeException("maximumItems", "maximumItems can not be a negative number");

            this.openRecentUsedFileCommand = command;

            this.recentUsedFilesService = recentUsedFilesService;
            // From here on each RecentUsedFiles notification refills the buttons, and the
            // subscription keeps this manager reachable for as long as the service lives.
            this.recentUsedFilesService.PropertyChanged += RecentUsedFilesService_PropertyChanged;

            this.maximumItems = maximumItems;

            CreateRecentUsedFileButtons();

            SetRecentUsedFileButtons();
        }

        public void LinkPrintCommand(ICommand command)
        {
            barManager.Items[@"bPrint"].Command = command;
        }

        public void LinkPrintPreviewCommand(ICommand command)
        {
            barManager.Items[@"bPrintPreview"].Command = command;
        }

        public void LinkOptionCommand(ICommand command)
        {
            barManager.Items[@"bOption"].Command = command;
        }

        public void LinkLegalNoticesCommand(ICommand command)
        {
            barManager.Items[@"bLegalNotices"].Command = command;
        }

        public void LinkRegisterCommand(ICommand command)
        {
            barManager.Items[@"bRegister"].Command = command;
        }

        public void LinkResetCommand(ICommand command)
        {
            barManager.Items[@"bReset"].Command = command;
        }

        /// <summary>
        /// All three reset items share one command; each item's parameter names the verdict it
        /// resets to.
        /// </summary>
        public void LinkResetSubRequirementCommands(ICommand command)
        {
            barManager.Items[@"bResetAllSectionToOpen"].Command = command;
            barManager.Items[@"bResetAllSectionToOpen"].CommandParameter = "Open";
            barManager.Items[@"bResetAllSectionToNa"].Command = command;
            barManager.Items[@"bResetAllSectionToNa"].CommandParameter = "Na";
            barManager.Items[@"bResetAllSectionToNo"].Command = command;
            barManager.Items[@"bResetAllSectionToNo"].CommandParameter = "No";
        }

        public void LinkSaveAsCommand(ICommand command)
        {
            barManager.Items[@"bSaveAs"].Command = command;
        }

        public void LinkSaveCommand(ICommand command)
        {
            barManager.Items[@"bSave"].Command = command;
        }

        /// <summary>
        /// The command receives the level as the string "1", "2" or "3", not as a number.
        /// </summary>
        public void LinkSetAssessmentLevelOfSubRequirementsCommands(ICommand command)
        {
            barManager.Items[@"bSetAssessmentLevelOfSubRequirementsToLevel1"].Command = command;
            barManager.Items[@"bSetAssessmentLevelOfSubRequirementsToLevel1"].CommandParameter = "1";
            barManager.Items[@"bSetAssessmentLevelOfSubRequirementsToLevel2"].Command = command;
            barManager.Items[@"bSetAssessmentLevelOfSubRequirementsToLevel2"].CommandParameter = "2";
            barManager.Items[@"bSetAssessmentLevelOfSubRequirementsToLevel3"].Command = command;
            barManager.Items[@"bSetAssessmentLevelOfSubRequirementsToLevel3"].CommandParameter = "3";
        }

        /// <summary>
        /// These are the same bLevel items that SetAssessmentLevelValue checks and
        /// SetVisibilityOfChangeChecklevelItems shows or hides.
        /// </summary>
        public void LinkSetLevelCommands(ICommand command)
        {
            barManager.Items[@"bLevel1"].Command = command;
            barManager.Items[@"bLevel1"].CommandParameter = "1";
            barManager.Items[@"bLevel2"].Command = command;
            barManager.Items[@"bLevel2"].CommandParameter = "2";
            barManager.Items[@"bLevel3"].Command = command;
            barManager.Items[@"bLevel3"].CommandParameter = "3";
        }

        /// <summary>
        /// None clears the check marks; a Level value checks its own item and clears the other two.
        /// </summary>
        public void SetAssessmentLevelValue(SectionCheckLevel level)
        {
            // The casts expect the bLevel items to be BarCheckItems. Any value outside the four
            // listed cases throws ArgumentOutOfRangeException.
            switch (level)
            {
                case SectionCheckLevel.None:
                    (barManager.Items["bLevel1"] as BarCheckItem).IsChecked = false;
                    (barManager.Items["bLevel2"] as BarCheckItem).IsChecked = false;
                    (barManager.Items["bLevel3"] as BarCheckItem).IsChecked = false;
                    break;
                case SectionCheckLevel.Level1:
                    (barManager.Items["bLevel1"] as BarCheckItem).IsChecked = true;
                    (barManager.Items["bLevel2"] as BarCheckItem).IsChecked = false;
                    (barManager.Items["bLevel3"] as BarCheckItem).IsChecked = false;
                    break;
                case SectionCheckLevel.Level2:
                    (barManager.Items["bLevel2"] as BarCheckItem).IsChecked = true;
                    (barManager.Items["bLevel1"] as BarCheckItem).IsChecked = false;
                    (barManager.Items["bLevel3"] as BarCheckItem).IsChecked = false;
                    break;
                case SectionCheckLevel.Level3:
                    (barManager.Items["bLevel3"] as BarCheckItem).IsChecked = true;
                    (barManager.Items["bLevel1"] as BarCheckItem).IsChecked = false;
                    (barManager.Items["bLevel2"] as BarCheckItem).IsChecked = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Turns the highest supported level into a count and shows level items only when there is
        /// more than one level to choose from. Example: Level1 gives 1, which hides every item
        /// here. Level2 gives 2, which shows the first two level items and the submenu but hides
        /// both Level3 items. Level3 shows all of them. Other values throw NotSupportedException.
        /// </summary>
        public void SetVisibilityOfChangeChecklevelItems(SectionCheckLevel supportedCheckLevels)
        {
            var numberSupportedLevels = 0;
            switch (supportedCheckLevels)
            {
                case SectionCheckLevel.None:
                    numberSupportedLevels = 0;
                    break;
                case SectionCheckLevel.Level1:
                    numberSupportedLevels = 1;
                    break;
                case SectionCheckLevel.Level2:
                    numberSupportedLevels = 2;
                    break;
                case SectionCheckLevel.Level3:
                    numberSupportedLevels = 3;
                    break;
                default:
                    throw new NotSupportedException();
            }

            barManager.Items["bLevel1"].IsVisible = numberSupportedLevels > 1;
            barManager.Items["bLevel2"].IsVisible = numberSupportedLevels > 1;
            barManager.Items["bLevel3"].IsVisible = numberSupportedLevels > 2;

            // The sub-requirement submenu and its items use the same thresholds as the bLevel
            // items above.
            barManager.Items["bsSubSectionsLevels"].IsVisible = numberSupportedLevels > 1;
            barManager.Items["bSetAssessmentLevelOfSubRequirementsToLevel1"].IsVisible = numberSupportedLevels > 1;
            barManager.Items["bSetAssessmentLevelOfSubRequirementsToLevel2"].IsVisible = numberSupportedLevels > 1;
            barManager.Items["bSetAssessmentLevelOfSubRequirementsToLevel3"].IsVisible = numberSupportedLevels > 2;
        }

        /// <summary>
        /// Builds maximumItems hidden buttons whose names join RecentUsedFile with the converted
        /// 1-based index i + 1. SetRecentUsedFileButtons uses the same numbering to find them. Each
        /// button goes into barManager.Items, and a link naming it goes into the bRecentUsedFiles
        /// submenu, so the link finds the item by that name.
        /// </summary>
        private void CreateRecentUsedFileButtons()
        {
            var recentFilesSubItem = barManager.Items[@"bRecentUsedFiles"] as BarSubItem;
            for (var i = 0; i < maximumItems; i++)
            {
                var button = new BarButtonItem();

                button.Name = @"RecentUsedFile" + IntegerAlphaConvertor.IntegerToLowerAlpha(i + 1);
                button.Command = openRecentUsedFileCommand;
                button.IsVisible = false;

                barManager.Items.Add(button);

                var link = new BarButtonItemLink
                               {
                                   BarItemName = button.Name
                               };

                recentFilesSubItem.ItemLinks.Add(link);
            }
        }

        /// <summary>
        /// Only the RecentUsedFiles notification triggers a refresh. Notifications for any other
        /// property name, including null or empty, are ignored.
        /// </summary>
        private void RecentUsedFilesService_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RecentUsedFiles")
            {
                SetRecentUsedFileButtons();
            }
        }

        /// <summary>
        /// Fills buttons 1 to n for the n listed files, then clears and hides buttons n+1 to
        /// maximumItems. Example: with maximumItems 5 and three files, buttons 1 to 3 get a name, a
        /// path tooltip and a path parameter and become visible, then the second loop runs for
        /// indexes 4 and 5. The list must hold at most maximumItems entries, since no button exists
        /// beyond that.
        /// </summary>
        private void SetRecentUsedFileButtons()
        {
            int recentUsedFileIndex = 0;
            string recentUsedFileName;
            BarButtonItem recentUsedFile;

            foreach (var recentUsedFileItem in recentUsedFilesService.RecentUsedFiles)
            {
                recentUsedFileIndex++;

                recentUsedFileName = string.Format(@"RecentUsedFile{0}",
                                                   IntegerAlphaConvertor.IntegerToLowerAlpha(
                                                       recentUsedFileIndex));
                recentUsedFile = barManager.Items[recentUsedFileName] as BarButtonItem;

                recentUsedFile.Content = recentUsedFileItem.FileName;
                recentUsedFile.ToolTip = recentUsedFileItem.FilePath;
                // The full path, not the display name, is what the open command receives.
                recentUsedFile.CommandParameter = recentUsedFileItem.FilePath;
                recentUsedFile.IsVisible = true;
            }

            // The loop is skipped when every button is in use. The bound maximumItems + 1 makes
            // sure the last button, index maximumItems, is included.
            if (recentUsedFileIndex < maximumItems)
            {
                for (var index = recentUsedFileIndex + 1; index < maximumItems + 1; index++)
                {
                    recentUsedFileName = string.Format(@"RecentUsedFile{0}",
                                                       IntegerAlphaConvertor.IntegerToLowerAlpha(
                                                           index));
                    recentUsedFile = barManager.Items[recentUsedFileName] as BarButtonItem;

                    recentUsedFile.Content = string.Empty;
                    recentUsedFile.ToolTip = string.Empty;
                    // Clearing the parameter as well as hiding the button leaves no old path on a
                    // button that is no longer shown.
                    recentUsedFile.CommandParameter = null;
                    recentUsedFile.IsVisible = false;
                }
            }
        }
    }
}
