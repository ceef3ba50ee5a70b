namespace Valrozo.Process
{
	/// <summary>
	/// The outcome of a task's precondition check, and the result a finished task reports to its
	/// origin.
	/// </summary>
	public enum TaskReturnTypes
	{
		/// <summary>
		/// Nothing against running the task.
		/// </summary>
		None,
		OK,
		Cancel,
		Skip
	}
}
