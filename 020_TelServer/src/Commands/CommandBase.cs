using System;
using System.Windows;
using System.Windows.Input;

namespace TelServer.Commands
{
	/// <summary>
	/// A base command that is bindable in XAML
	/// </summary>
	/// <typeparam name="T">The type of the command itself</typeparam>
	public abstract partial class CommandBase<T> : ICommand
	{
		#region Singleton

		/// <summary>
		/// A single instance of the command can be used everywhere
		/// </summary>
		private static T m_Command;

		/// <summary>
		/// Returns an instance of the command.  It creates a new instance
		/// if one doesn't exist.
		/// </summary>
		/// <returns></returns>
		public static T Instance
		{
			// Created on first access through T's parameterless constructor; every later access
			// returns that same object, so a command must not keep per-use state.
			get
			{
				if (m_Command == null)
					m_Command = Activator.CreateInstance<T>();
				return m_Command;
			}
		}

		#endregion	// Singleton

		#region ICommand Members

		/// <summary>
		/// Defines the method to be called when the control invokes the command.
		/// </summary>
		/// <param name="parameter"></param>
		public abstract void Execute(object parameter);

		/// <summary>
		/// Defines the method that determine whether the command can execute in its current state.
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public abstract bool CanExecute(object parameter);

		/// <summary>
		/// Occurs when changes occur that affect whether the command should execute.
		/// </summary>
		public event EventHandler CanExecuteChanged;

		#endregion	// ICommand Members
	}
}
