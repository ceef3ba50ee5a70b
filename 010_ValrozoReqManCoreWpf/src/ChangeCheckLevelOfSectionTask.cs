/*
 * Changes a requirement's section check level through a set of handlers, first asking for
 * confirmation when any handler reports that the change is breaking. Start records the requirement
 * and both levels, then either applies the change at once or runs a question task whose answer
 * comes back through Continue. Applying calls every handler and adds a follow-up message only
 * after a confirmed breaking change.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Collections.Generic;
    using System.Linq;
    using Valrozo.Process;
    using Valrozo.ReqMan.Model;

    public class ChangeCheckLevelOfSectionTask : ProcessTask
    {
        private readonly IEnumerable<IChangeSectionCheckLevelHandler> changeSectionCheckLevelHandlers;
        /// <summary>
        /// Captured in Start before any handler runs, so every handler and the follow-up message
        /// receive the level the requirement had originally.
        /// </summary>
        private SectionCheckLevel fromLevel;
        private Requirement requirement;
        private SectionCheckLevel toLevel;

        public ChangeCheckLevelOfSectionTask(ITaskManager taskManager,
            Tasks name,
            ITask origin,
            IChangeSectionCheckLevelHandler[] changeSectionCheckLevelHandlers)
            : base(taskManager, name, origin)
        {
            this.changeSectionCheckLevelHandlers = changeSectionCheckLevelHandlers;
        }

        public override void Continue(Tasks finishedtask, TaskReturnTypes returns, params object[] p)
        {
            // Only confirmation of the question applies the change. Declining it leaves the level
            // unchanged and cancels this task.
            if (finishedtask == ChangeCheckLevelTasks.AskToProceedWithChangingCheckLevelOfSection)
            {
                if (returns == TaskReturnTypes.OK)
                {
                    ChangeCheckLevel(true);
                }
                else
                {
                    Cancel();
                }
            }
        }

        public override void Start(params object[] p)
        {
            // Expects p[0] to be a Requirement and p[1] a SectionCheckLevel, the same layout
            // ValidatePreconditions reads.
            requirement = (Requirement)p[0];
            fromLevel = requirement.SectionCheckLevel;
            toLevel = (SectionCheckLevel)p[1];

            // Any stops at the first handler that reports breaking changes; for example, if the
            // first of three handlers returns true, the other two are not asked.
            if (changeSectionCheckLevelHandlers.Any(x => x.ChangingLevelRequiresBreakingChanges(requirement, fromLevel, toLevel)))
            {
                // The task stays open here, and the answer arrives later in Continue.
                taskManager.Run(this, ChangeCheckLevelTasks.AskToProceedWithChangingCheckLevelOfSection, fromLevel, toLevel);
            }
            else
            {
                ChangeCheckLevel(false);
            }
        }

        public override TaskReturnTypes ValidatePreconditions(params object[] p)
        {
            if (changeSectionCheckLevelHandlers == null)
            {
                return TaskReturnTypes.Cancel;
            }

            var current = ((Requirement)p[0]).SectionCheckLevel;
            var target = (SectionCheckLevel)p[1];

            // Equal levels leave nothing to change.
            if (current == target)
            {
                return TaskReturnTypes.Cancel;
            }

            return TaskReturnTypes.None;
        }

        private void ChangeCheckLevel(bool showFollowUpMessage)
        {
            foreach (IChangeSectionCheckLevelHandler handler in changeSectionCheckLevelHandlers)
            {
                handler.ChangeLevel(requirement, fromLevel, toLevel);
            }

            if (showFollowUpMessage)
            {
                taskManager.Run(this, ChangeCheckLevelTasks.ShowFollowUpMessageAfterCheckLevelOfSectionHasChanged, fromLevel, toLevel);
            }

            // Reports success once all handlers have run.
            OK();
        }
    }
}
