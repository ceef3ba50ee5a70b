namespace Valrozo.Process
{
	using System.Diagnostics.Contracts;

	/// <summary>
	/// Builds the named task, checks its preconditions and starts it. A task that is not started
	/// reports the precondition result to its origin at once.
	/// </summary>
	public class TaskManager : ITaskManager
	{
		private readonly ITaskBuilder taskBuilder;

		public TaskManager(ITaskBuilder taskBuilder)
		{
			Contract.Requires(taskBuilder != null, "taskBuilder is null.");

			this.taskBuilder = taskBuilder;
		}

		public void Run(Tasks task, params object[] p)
		{
			this.Run(null, task, p);
		}

		public void Run(ITask origin, Tasks task, params object[] p)
		{
			Contract.Requires(task != null, "task is null.");

			ITask instance = this.taskBuilder.Build(this, task, origin);
			TaskReturnTypes preconditions = instance.ValidatePreconditions(p);
			if (preconditions == TaskReturnTypes.Cancel || preconditions == TaskReturnTypes.Skip)
			{
				if (origin != null)
				{
					origin.Continue(task, preconditions, p);
				}

				return;
			}

			instance.Start(p);
		}
	}
}
