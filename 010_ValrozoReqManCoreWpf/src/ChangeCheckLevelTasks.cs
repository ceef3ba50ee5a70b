/*
 * Declares the three task identifiers used when a section's check level changes: asking for
 * confirmation, changing the level, and showing a follow-up message. Each identifier is a shared
 * static instance built from the task class it stands for, and callers reach it through a
 * read-only static property.
 */
using Valrozo.Process;

namespace Valrozo.ReqMan.Core.Wpf
{
    public class ChangeCheckLevelTasks : Tasks
    {
        /// <summary>
        /// These static fields are created once, when the class is first used, so every caller gets
        /// the same instance for a given task.
        /// </summary>
        private static readonly Tasks askToProceedWithChangingCheckLevelOfSection = new ChangeCheckLevelTasks(typeof(AskToProceedWithChangingCheckLevelOfSectionTask));
        private static readonly Tasks changeCheckLevelOfSection = new ChangeCheckLevelTasks(typeof(ChangeCheckLevelOfSectionTask));

        private static readonly Tasks showFollowUpMessageAfterCheckLevelOfSectionHasChanged =
            new ChangeCheckLevelTasks(typeof(ShowFollowUpMessageAfterCheckLevelOfSectionHasChangedTask));

        /// <summary>
        /// The constructors are protected, so only this class or a subclass can create new
        /// identifiers.
        /// </summary>
        protected ChangeCheckLevelTasks(string name, System.Type type)
            : base(name, type)
        {
        }

        protected ChangeCheckLevelTasks(System.Type type)
            : base(type)
        {
        }

        public static Tasks AskToProceedWithChangingCheckLevelOfSection
        {
            get { return askToProceedWithChangingCheckLevelOfSection; }
        }

        public static Tasks ChangeCheckLevelOfSection
        {
            get { return changeCheckLevelOfSection; }
        }

        public static Tasks ShowFollowUpMessageAfterCheckLevelOfSectionHasChanged
        {
            get { return showFollowUpMessageAfterCheckLevelOfSectionHasChanged; }
        }
    }
}
