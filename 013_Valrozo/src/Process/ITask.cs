namespace Valrozo.Process
{
	/// <summary>
	/// One step of a process. A task started from another task (its origin) reports its result to
	/// that origin through Continue.
	/// </summary>
	public interface ITask
	{
		Tasks Name { get; }

		ITask Origin { get; }

		void Continue(Tasks finishedTask, TaskReturnTypes returns, params object[] p);

		void Start(params object[] p);

		/// <summary>
		/// Cancel or Skip keeps the task from starting; None and OK let it start.
		/// </summary>
		TaskReturnTypes ValidatePreconditions(params object[] p);
	}
}
