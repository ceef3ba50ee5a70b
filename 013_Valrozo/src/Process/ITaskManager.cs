namespace Valrozo.Process
{
	public interface ITaskManager
	{
		void Run(Tasks task, params object[] p);

		/// <summary>
		/// Runs a task on behalf of another; the origin hears the result through Continue.
		/// </summary>
		void Run(ITask origin, Tasks task, params object[] p);
	}
}
