using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace Valrozo.Infrastructure
{
	/// <summary>
	/// Parses "-name value", "--name=value", "/name:value" and bare "/flag" forms into a name/value
	/// table. Bare flags get "true". The first value wins for a repeated name.
	/// </summary>
	public class CommandLineArgumentsParser : ICommandLineArgumentsParser
	{
		/// <summary>
		/// Removes one optional quote at each end; "'x'" and "\"x\"" both become x.
		/// </summary>
		private const string STR_RemoverPattern = @"^['""]?(.*?)['""]?$";
		private const string STR_SplitterPattern = @"^-{1,2}|^/|=|:";
		private const string STR_TrueValue = "true";

		/// <summary>
		///   Constructor that takes arguments as the first parameter.
		/// </summary>
		/// <param name = "lines">
		///   Command line arguments.
		/// </param>
		public CommandLineArgumentsParser(string[] lines)
		{
			Parameters = new StringDictionary();
			if (lines == null || lines.Length == 0)
			{
				return;
			}

			var splitter = new Regex(STR_SplitterPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
			var remover = new Regex(STR_RemoverPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
			string parameter = null;
			foreach (var line in lines)
			{
				// Split with at most 3 parts: a leading prefix yields an empty first part and the
				// name, and a '=' or ':' adds the value. Example: "/file:C:\p.rpf" gives "",
				// "file", "C:\p.rpf".
				// While a name is pending, text without a leading prefix is its whole value.
				string[] parts = parameter != null && !line.StartsWith("-", StringComparison.Ordinal) &&
				                 !line.StartsWith("/", StringComparison.Ordinal)
					? new[] { line }
					: splitter.Split(line, 3);
				switch (parts.Length)
				{
						// Found a value (for the last parameter 
						// found (space seperator)
					case 1:
						// A value with no pending parameter is ignored.
						if (parameter == null)
						{
							continue;
						}
						if (!Parameters.ContainsKey(parameter))
						{
							parts[0] = remover.Replace(parts[0], "$1");
							Parameters.Add(parameter, parts[0]);
						}
						parameter = null;
						break;
						// Found just a parameter
					case 2:
						// A new name while one is still pending means the earlier one was a flag.
						if (parameter != null && !Parameters.ContainsKey(parameter))
						{
							Parameters.Add(parameter, STR_TrueValue);
						}
						parameter = parts[1];
						break;

						// Parameter with value
					case 3:
						if (parameter != null)
						{
							if (!Parameters.ContainsKey(parameter))
							{
								Parameters.Add(parameter, STR_TrueValue);
							}
						}
						parameter = parts[1];

						// Remove possible enclosing characters (",')
						if (!Parameters.ContainsKey(parameter))
						{
							parts[2] = remover.Replace(parts[2], "$1");
							Parameters.Add(parameter, parts[2]);
						}
						parameter = null;
						break;
				}
			}
			// Dirty fix for very short arguments lists
			if (parameter != null && !Parameters.ContainsKey(parameter))
			{
				Parameters.Add(parameter, STR_TrueValue);
			}
		}

		#region Public Methods

		public int Count
		{
			get { return Parameters.Count; }
		}

		/// <summary>
		/// StringDictionary stores keys in lower case, so lookups ignore case.
		/// </summary>
		private StringDictionary Parameters { get; set; }

		public string this[string parameter]
		{
			get
			{
				// Don't turn parameter into lower case here. Handled by the Contains method.
				if (string.IsNullOrEmpty(parameter) || !Contains(parameter))
				{
					return null;
				}
				return Parameters[parameter];
			}
		}

		public bool Contains(string parameter)
		{
			if (string.IsNullOrEmpty(parameter))
			{
				throw new ArgumentException("parameter is null or empty.", "parameter");
			}

			return Parameters.ContainsKey(parameter);
		}

		public string GetValue(string parameter)
		{
			if (string.IsNullOrEmpty(parameter))
			{
				throw new ArgumentException("parameter is null or empty.", "parameter");
			}

			return this[parameter];
		}
		#endregion
	}
}
