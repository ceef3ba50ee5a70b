namespace Valrozo.Process
{
	using System.Diagnostics.Contracts;

	/// <summary>
	/// Base of the tasks run by an <see cref="ITaskManager"/>. A task ends by calling OK or Cancel,
	/// which hands the result to the task it was started from.
	/// </summary>
	public abstract class ProcessTask : ITask
	{
		protected readonly ITaskManager taskManager;

		protected ProcessTask(ITaskManager taskManager, Tasks name)
			: this(taskManager, name, null)
		{
		}

		protected ProcessTask(ITaskManager taskManager, Tasks name, ITask origin)
		{
			Contract.Requires(taskManager != null, "taskManager is null.");
			Contract.Requires(name != null, "name is null.");

			this.taskManager = taskManager;
			this.Name = name;
			this.Origin = origin;
		}

		public Tasks Name { get; private set; }

		public ITask Origin { get; private set; }

		public virtual void Continue(Tasks finishedTask, TaskReturnTypes returns, params object[] p)
		{
		}

		public abstract void Start(params object[] p);

		public virtual TaskReturnTypes ValidatePreconditions(params object[] p)
		{
			return TaskReturnTypes.None;
		}

		protected void Cancel(params object[] p)
		{
			this.Finish(TaskReturnTypes.Cancel, p);
		}

		protected void OK(params object[] p)
		{
			this.Finish(TaskReturnTypes.OK, p);
		}

		private void Finish(TaskReturnTypes returns, object[] p)
		{
			if (this.Origin != null)
			{
				this.Origin.Continue(this.Name, returns, p);
			}
		}
	}
}
