/*
 * After a section's check level has changed, tells the user what follows from the change.
 * ValidatePreconditions reads the old and new levels as ints and returns Skip when they are equal.
 * Otherwise Start shows one information message and finishes with OK.
 */
using System.Diagnostics.Contracts;
using Valrozo.Process;
using Valrozo.ReqMan.Core.Wpf.Source.Views.Assessment.RequirementView;
using Valrozo.ReqMan.Infrastructure;

namespace Valrozo.ReqMan.Core.Wpf
{
    public class ShowFollowUpMessageAfterCheckLevelOfSectionHasChangedTask : ProcessTask
    {
        private readonly IMessageBoxService messageBoxService;

        public ShowFollowUpMessageAfterCheckLevelOfSectionHasChangedTask(
            ITaskManager taskManager,
            Tasks name,
            ITask origin,
            IMessageBoxService messageBoxService)
            : base(taskManager, name, origin)
        {
            Contract.Requires(name != null);
            Contract.Requires(origin != null);
            Contract.Requires(messageBoxService != null);

            this.messageBoxService = messageBoxService;
        }

        public override TaskReturnTypes ValidatePreconditions(params object[] p)
        {
            // Arguments are the old and new level, in that order, and must unbox to int.
            var oldLevel = (int) p[0];
            var newLevel = (int) p[1];
            // skip in case of no changes
            if (oldLevel == newLevel)
            {
                // An unchanged level needs no follow-up message, so the task is skipped instead of
                // started.
                return TaskReturnTypes.Skip;
            }

            return TaskReturnTypes.OK;
        }

        public override void Start(params object[] p)
        {
            var oldLevel = (int) p[0];
            var newLevel = (int) p[1];

            // Prepare message
            var message = oldLevel < newLevel ? RequirementViewModelResource.FollowUpCloneMessage : RequirementViewModelResource.FollowUpMergeMessage;
            messageBoxService.ShowInformation(message);

            // OK
            OK();
        }
    }
}
