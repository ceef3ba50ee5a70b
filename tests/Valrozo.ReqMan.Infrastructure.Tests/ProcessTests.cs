/*
 * Runs the task manager from a full host container with two test tasks: OriginTask starts
 * ConfirmTask and logs what it is told when ConfirmTask ends. ConfirmTask returns a precondition
 * value injected from the container. The shared log list and the chosen precondition reach both
 * tasks through their constructors.
 */
namespace Valrozo.ReqMan.Infrastructure.Tests
{
    using System.Collections.Generic;
    using Unity;
    using Valrozo.Process;
    using Xunit;

    /// <summary>
    /// The task manager as the section level change runs it: a task started from another reports
    /// its end to that origin, and one whose preconditions fail is never started.
    /// </summary>
    public class ProcessTests
    {
        /// <summary>
        /// Row one: preconditions of None let ConfirmTask start, and its OK reaches the origin. Row
        /// two: Cancel from the check stops the start, and the origin hears Cancel.
        /// </summary>
        [Theory]
        [InlineData(TaskReturnTypes.None, true, TaskReturnTypes.OK)]
        [InlineData(TaskReturnTypes.Cancel, false, TaskReturnTypes.Cancel)]
        public void TaskStartedFromAnotherReportsToItsOrigin(TaskReturnTypes preconditions, bool started, TaskReturnTypes reported)
        {
            var log = new List<string>();
            var container = new ApplicationHost().Container;
            // Registered by type, so any constructor asking for a List<string> or a
            // TaskReturnTypes receives these objects.
            container.RegisterInstance(log);
            container.RegisterInstance(preconditions);

            container.Resolve<ITaskManager>().Run(TestTasks.Origin, 1);

            Assert.Equal(started, log.Contains("confirm started with 1"));
            // The origin's report is the last log line, after anything ConfirmTask logged.
            Assert.Equal("origin heard ConfirmTask " + reported, log[log.Count - 1]);
        }

        public class TestTasks : Tasks
        {
            public static readonly Tasks Origin = new TestTasks(typeof(OriginTask));
            public static readonly Tasks Confirm = new TestTasks(typeof(ConfirmTask));

            private TestTasks(System.Type type) : base(type) { }
        }

        public class OriginTask : ProcessTask
        {
            private readonly List<string> log;

            public OriginTask(ITaskManager taskManager, Tasks name, ITask origin, List<string> log) : base(taskManager, name, origin)
            {
                this.log = log;
            }

            /// <summary>
            /// Passes its own arguments on, so the 1 given to Run reaches ConfirmTask as p[0].
            /// </summary>
            public override void Start(params object[] p) { taskManager.Run(this, TestTasks.Confirm, p); }

            public override void Continue(Tasks finishedTask, TaskReturnTypes returns, params object[] p)
            {
                // The expected text, such as origin heard ConfirmTask OK, depends on how the
                // finished Tasks value and the result are formatted.
                log.Add("origin heard " + finishedTask + " " + returns);
            }
        }

        public class ConfirmTask : ProcessTask
        {
            private readonly List<string> log;
            private readonly TaskReturnTypes preconditions;

            public ConfirmTask(ITaskManager taskManager, Tasks name, ITask origin, List<string> log, TaskReturnTypes preconditions) : base(taskManager, name, origin)
            {
                this.log = log;
                this.preconditions = preconditions;
            }

            public override TaskReturnTypes ValidatePreconditions(params object[] p) { return preconditions; }

            public override void Start(params object[] p)
            {
                log.Add("confirm started with " + p[0]);
                // OK ends this task, and the origin is then told of the result.
                OK();
            }
        }
    }
}
