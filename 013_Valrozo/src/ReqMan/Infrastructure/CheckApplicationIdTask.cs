using Valrozo.Process;

namespace Valrozo.ReqMan.Infrastructure
{
	/// <summary>
	/// A Task to make sure the application ID is valid.
	/// </summary>
	public class CheckApplicationIdTask : ProcessTask
	{
		#region Constructors
		public CheckApplicationIdTask(ITaskManager taskManager, Tasks name) : base(taskManager, name) { }
		public CheckApplicationIdTask(ITaskManager taskManager, Tasks name, ITask origin) : base(taskManager, name, origin) { }
		#endregion
		#region Methods
		public override void Start(params object[] p)
		{
			// The first two arguments must be strings; a shorter argument list throws
			// IndexOutOfRangeException, and a non-string throws InvalidCastException.
			var id1 = (string)p[0];
			var id2 = (string)p[1];
		}
		#endregion
	} 
}
