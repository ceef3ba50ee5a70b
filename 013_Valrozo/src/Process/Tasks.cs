namespace Valrozo.Process
{
	using System;
	using System.Diagnostics.Contracts;

	/// <summary>
	/// Names a task and the task type that carries it out. Derived classes hold the known names as
	/// static instances, so names are compared by reference.
	/// </summary>
	public class Tasks
	{
		protected Tasks(string name, Type type)
		{
			Contract.Requires(!String.IsNullOrEmpty(name), "name is null or empty.");
			Contract.Requires(type != null, "type is null.");

			this.Name = name;
			this.Type = type;
		}

		protected Tasks(Type type)
			: this(type.Name, type)
		{
		}

		public string Name { get; private set; }

		/// <summary>
		/// The type built by the task builder when a task of this name is run.
		/// </summary>
		public Type Type { get; private set; }

		public override string ToString()
		{
			return this.Name;
		}
	}
}
