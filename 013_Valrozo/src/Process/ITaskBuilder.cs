/*
 * Turns a task name into a task tied to its manager and origin.
 */
namespace Valrozo.Process
{
	public interface ITaskBuilder
	{
		ITask Build(ITaskManager taskManager, Tasks task, ITask origin);
	}
}
