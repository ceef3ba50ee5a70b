/*
 * Asks the user to confirm changing a section's check level before the change goes ahead. Start
 * takes the old and new level as its first two arguments and picks a confirmation text for the
 * exact pair. It then shows a yes/no question box and ends the task with OK on Yes or with Cancel
 * on any other answer.
 */
using Valrozo.Process;
using Valrozo.ReqMan.Core.Wpf.Source.Views.Assessment.RequirementView;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Core.Wpf
{
    public class AskToProceedWithChangingCheckLevelOfSectionTask : ProcessTask
    {
        private readonly IMessageBoxService messageBoxService;

        public AskToProceedWithChangingCheckLevelOfSectionTask(
            ITaskManager taskManager,
            Tasks name,
            ITask origin,
            IMessageBoxService messageBoxService)
            : base(taskManager, name, origin)
        {
            this.messageBoxService = messageBoxService;
        }

        public override void Start(params object[] p)
        {
            // Both arguments must be boxed SectionCheckLevel values, old level first and new level
            // second; a different type makes the cast throw.
            var oldLevel = (SectionCheckLevel) p[0];
            var newLevel = (SectionCheckLevel) p[1];

            string message;
            // Each of the six ordered pairs of distinct levels among Level1, Level2 and Level3 has
            // its own message, so moving from Level1 to Level3 shows a different text than moving
            // from Level3 to Level1.
            if (oldLevel == SectionCheckLevel.Level1 && newLevel == SectionCheckLevel.Level2)
            {
                message = RequirementViewModelResource.ConfirmChangeLevel1ToLevel2Message;
            }
            else if (oldLevel == SectionCheckLevel.Level1 && newLevel == SectionCheckLevel.Level3)
            {
                message = RequirementViewModelResource.ConfirmChangeLevel1ToLevel3Message;
            }
            else if (oldLevel == SectionCheckLevel.Level2 && newLevel == SectionCheckLevel.Level1)
            {
                message = RequirementViewModelResource.ConfirmChangeLevel2ToLevel1Message;
            }
            else if (oldLevel == SectionCheckLevel.Level2 && newLevel == SectionCheckLevel.Level3)
            {
                message = RequirementViewModelResource.ConfirmChangeLevel2ToLevel3Message;
            }
            else if (oldLevel == SectionCheckLevel.Level3 && newLevel == SectionCheckLevel.Level1)
            {
                message = RequirementViewModelResource.ConfirmChangeLevel3ToLevel1Message;
            }
            else if (oldLevel == SectionCheckLevel.Level3 && newLevel == SectionCheckLevel.Level2)
            {
                message = RequirementViewModelResource.ConfirmChangeLevel3ToLevel2Message;
            }
            else
            {
                // Any other pair throws, including old and new being the same level, so callers
                // must only start this task for a real change between those three levels.
                throw new System.InvalidOperationException();
            }

            // Confirm
            if (messageBoxService.ShowYesNo(
                message,
                CustomDialogIcons.Question) == CustomDialogResults.Yes)
            {
                // Only an explicit Yes lets the task finish with OK; closing or declining the box
                // falls through to Cancel.
                OK();
            }
            else
            {
                Cancel();
            }
        }
    }
}
