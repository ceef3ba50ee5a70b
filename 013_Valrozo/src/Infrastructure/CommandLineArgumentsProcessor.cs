/*
 * Runs the one supported command-line action. When both "action" and "file" arguments have
 * non-empty values and the file exists on disk, the action "open" passes the file path to the
 * callback given to the constructor. Every other outcome is reported only by raising
 * CommandLineError with a message from CommandLineResource, after which the method returns. If no
 * handler is attached, those errors are not seen anywhere.
 */
using System;
using System.IO;

namespace Valrozo.Infrastructure
{
	public class CommandLineArgumentsProcessor
	{
		private const string STR_ActionArgument = "action";
		private const string STR_FileArgument = "file";
		private const string STR_OpenAction = "open";
		private ICommandLineArgumentsParser argumentsParser;
		private Action<string> openExistingProject;

		/// <summary>
		/// openExistingProject may be null; an "open" request then does nothing and raises no
		/// error.
		/// </summary>
		public CommandLineArgumentsProcessor(ICommandLineArgumentsParser parser, Action<string> openExistingProject)
		{
			if (parser == null)
			{
				throw new ArgumentNullException("parser", "parser is null.");
			}

			this.argumentsParser = parser;
			this.openExistingProject = openExistingProject;
		}

		public event EventHandler<CommandLineErrorEventArgs> CommandLineError;

		/// <summary>
		/// Excecutes the commandlines provided. Calls instances should use the <see cref="CommandLineError"/> event to define an error handler for this method.
		/// </summary>
		public void ExecuteCommandLineCommands()
		{
			// Having no arguments at all is not an error: the method returns without raising
			// anything.
			if (argumentsParser.Count < 1)
			{
				return;
			}

			// Both arguments must be present before either value is read; missing either one
			// raises a single combined message naming both.
			if (!argumentsParser.Contains(STR_ActionArgument) || !argumentsParser.Contains(STR_FileArgument))
			{
				RaiseError(String.Format(CommandLineResource.MissingArgumentMessage, STR_ActionArgument, STR_FileArgument));
				return;
			}

			var actionValue = argumentsParser.GetValue(STR_ActionArgument);
			var fileValue = argumentsParser.GetValue(STR_FileArgument);

			if (String.IsNullOrEmpty(actionValue) || string.IsNullOrEmpty(fileValue))
			{
				RaiseError(String.Format(CommandLineResource.MissingValueMessage, STR_ActionArgument, STR_FileArgument));
				return;
			}

			if (!File.Exists(fileValue))
			{
				RaiseError(String.Format(CommandLineResource.MissingFileMessage, fileValue));
				return;
			}

			// The comparison is ordinal and case-sensitive, so "Open" falls to the default branch
			// and raises an invalid-value error.
			switch (actionValue)
			{
				case STR_OpenAction:
					if (openExistingProject != null)
					{
						openExistingProject(fileValue);
					}
					break;
				default:
					RaiseError(String.Format(CommandLineResource.InvalidValueMessage, actionValue, STR_ActionArgument, STR_OpenAction));
					break;
			}
		}

		protected virtual void OnErrorEvent(CommandLineErrorEventArgs e)
		{
			var handler = CommandLineError;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void RaiseError(string errorText)
		{
			OnErrorEvent(new CommandLineErrorEventArgs(errorText));
		}
	}
}
