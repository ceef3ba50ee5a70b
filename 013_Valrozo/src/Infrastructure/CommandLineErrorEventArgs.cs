/*
 * Carries one command-line error message to CommandLineError event handlers.
 */
using System;

namespace Valrozo.Infrastructure
{
	[Serializable]
	public class CommandLineErrorEventArgs : EventArgs
	{
		public CommandLineErrorEventArgs(string errorMessage)
		{
			ErrorMessage = errorMessage;
		}

		public string ErrorMessage { get; private set; }
	}
}
