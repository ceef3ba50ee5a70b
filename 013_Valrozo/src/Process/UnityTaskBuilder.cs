namespace Valrozo.Process
{
	using System.Diagnostics.Contracts;
	using Unity;
	using Unity.Resolution;

	/// <summary>
	/// Builds tasks from the container, so a task's own services are injected beside the task
	/// manager, its name and its origin.
	/// </summary>
	public class UnityTaskBuilder : ITaskBuilder
	{
		private readonly IUnityContainer container;

		public UnityTaskBuilder(IUnityContainer container)
		{
			Contract.Requires(container != null, "container is null.");

			this.container = container;
		}

		public ITask Build(ITaskManager taskManager, Tasks task, ITask origin)
		{
			Contract.Requires(task != null, "task is null.");

			return (ITask)this.container.Resolve(
				task.Type,
				new ParameterOverride("taskManager", taskManager),
				new ParameterOverride("name", task),
				new ParameterOverride("origin", origin));
		}
	}
}
