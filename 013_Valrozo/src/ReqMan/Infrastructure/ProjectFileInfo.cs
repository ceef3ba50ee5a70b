/*
 * Describes where a project lives on disk: a parent directory, a project directory under it, and
 * the .rpf project file. Instances come only from the static factories, because the constructor is
 * private. FromLocationAndProjectName builds parent\name\name.rpf from its pieces.
 * FromProjectFilePath walks upward from a file path, and FromExisting picks an unused sibling
 * directory name and then delegates to FromLocationAndProjectName. Only CreateDirectory and
 * CreateChildDirectory touch the file system; the other members just build DirectoryInfo and
 * FileInfo values.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Valrozo.ReqMan.Infrastructure
{
	public class ProjectFileInfo
	{
		private ProjectFileInfo()
		{
		}

		public DirectoryInfo DirectoryInfo { get; private set; }

		/// <summary>
		/// Get the name of the directory containing the project.
		/// </summary>
		public string DirectoryName => DirectoryInfo.Name;

		/// <summary>
		/// Get the complete path to directory containing the project.
		/// </summary>
		public string DirectoryPath => DirectoryInfo.FullName;

		public FileInfo FileInfo { get; private set; }

		/// <summary>
		/// Get the project file name, including the extension.
		/// </summary>
		public string FileName => FileInfo.Name;

		/// <summary>
		/// Gets the project file name without the extension.
		/// </summary>
		public string FileNameWithoutExtension => Path.GetFileNameWithoutExtension(FilePath);

		/// <summary>
		/// Get the full path to the project file.
		/// </summary>
		public string FilePath => FileInfo.FullName;

		/// <summary>
		/// Gets the parent directory information.
		/// </summary>
		public DirectoryInfo ParentDirectoryInfo { get; private set; }

		/// <summary>
		/// Gets the path to the parent directory.
		/// </summary>
		public string ParentDirectoryPath => ParentDirectoryInfo.FullName;

		public static bool ContainsInvalidFileNameCharacters(string value)
		{
			// Null, empty or whitespace-only text counts as having no invalid characters; the same
			// rule holds for the path check below.
			if (string.IsNullOrWhiteSpace(value))
			{
				return false;
			}

			var invalidChars = Path.GetInvalidFileNameChars();

			if (!value.Any(c => invalidChars.Contains(c)))
			{
				return false;
			}

			return true;
		}

		public static bool ContainsInvalidPathCharacters(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return false;
			}

			var invalidChars = Path.GetInvalidPathChars();

			if (!value.Any(c => invalidChars.Contains(c)))
			{
				return false;
			}

			return true;
		}

		public static ProjectFileInfo FromExisting(ProjectFileInfo value)
		{
			Contract.Requires(value != null, "value is null.");

			var projectDirectoryName = value.DirectoryName;
			var projectDirectoryPath = value.DirectoryPath;
			int i = 0;

			// The loop starts from the original path, so a directory that does not exist yet keeps
			// its name. Each candidate is built from value.DirectoryName plus the growing offset
			// i, not from the previous candidate. Examples: "Spec" tries "Spec(1)" and then
			// "Spec(2)"; "Spec(3)" tries "Spec(4)" and then "Spec(5)".
			while (Directory.Exists(projectDirectoryPath))
			{
				i++;

				// Only a parenthesised number at the very end of the name counts, so "Spec(2)a"
				// becomes "Spec(2)a(1)".
				var regex = new Regex(@"\((?<number>\d+)\)\z", RegexOptions.Multiline);
				var numberMatch = regex.Match(value.DirectoryName);
				var numberStr = numberMatch.Groups["number"].Value;
				
				if(String.IsNullOrEmpty(numberStr))
				{
					projectDirectoryName = String.Format("{0}({1})", value.DirectoryName, i);
				}
				else
				{
					int number = Convert.ToInt32(numberStr);
					var oldNumberStr = String.Format("({0})", numberStr);
					int newNumber = number + i;
					var newNumberStr = String.Format("({0})", newNumber);
					// Replace swaps every "(n)" in the name, not only the trailing one:
					// "Spec(3)(3)" becomes "Spec(4)(4)".
					projectDirectoryName = value.DirectoryName.Replace(oldNumberStr, newNumberStr);
				}

				projectDirectoryPath = Path.Combine(value.ParentDirectoryPath, projectDirectoryName);
			}

			return ProjectFileInfo.FromLocationAndProjectName(value.ParentDirectoryPath, projectDirectoryName);
		}

		public static ProjectFileInfo FromLocationAndProjectName(string projectParentDirectoryPath, string projectName)
		{
			Contract.Requires(!string.IsNullOrEmpty(projectParentDirectoryPath), "projectParentDirectoryPath is null or empty.");
			Contract.Requires(!string.IsNullOrEmpty(projectName), "projectName is null or empty.");

			// The project name must be a valid single file name, while the parent path is checked
			// only for path characters; either failure throws InvalidOperationException.
			CheckForInvalidFileNameCharacters(projectName);
			CheckForInvalidPathCharacters(projectParentDirectoryPath);
			var returnValue = new ProjectFileInfo();
			// Trailing backslashes are dropped first, and the file is named after the project:
			// parent "C:\Work\" with project "Spec" gives C:\Work\Spec\Spec.rpf.
			returnValue.ParentDirectoryInfo = new DirectoryInfo(RemoveTrailingSlash(projectParentDirectoryPath));
			returnValue.DirectoryInfo = new DirectoryInfo(Path.Combine(returnValue.ParentDirectoryInfo.FullName, projectName));
			returnValue.FileInfo = new FileInfo(Path.Combine(returnValue.DirectoryInfo.FullName, string.Format("{0}.rpf", projectName)));
			
			return returnValue;
		}

		public static ProjectFileInfo FromProjectFilePath(string value)
		{
			Contract.Requires(!string.IsNullOrEmpty(value), "value is null or empty.");

			CheckForInvalidPathCharacters(value);
			var returnValue = new ProjectFileInfo();
			returnValue.FileInfo = new FileInfo(value);
			// The project directory is the file's own directory and the parent is one level above
			// it; the file name is not compared with the directory name.
			returnValue.DirectoryInfo = returnValue.FileInfo.Directory;
			returnValue.ParentDirectoryInfo = returnValue.DirectoryInfo.Parent;

			return returnValue;
		}

		public void CreateChildDirectory(string name)
		{
			Contract.Requires(!string.IsNullOrEmpty(name), "name is null or empty.");

			// Only path characters are checked, so a name such as "a\b" creates nested
			// directories. DirectoryInfo.Create also makes any missing parents and does nothing if
			// the directory already exists.
			CheckForInvalidPathCharacters(name);
			GetChildDirectoryInfo(name).Create();
		}

		public void CreateDirectory()
		{
			DirectoryInfo.Create();
		}

		public DirectoryInfo GetChildDirectoryInfo(string name)
		{
			Contract.Requires(!string.IsNullOrEmpty(name), "name is null or empty.");

			CheckForInvalidPathCharacters(name);

			return new DirectoryInfo(Path.Combine(DirectoryInfo.FullName, name));
		}

		private static void CheckForInvalidFileNameCharacters(string value)
		{
			if (ContainsInvalidFileNameCharacters(value))
			{
				throw new InvalidOperationException("value contains invalid characters.");
			}
		}

		private static void CheckForInvalidPathCharacters(string value)
		{
			if (ContainsInvalidPathCharacters(value))
			{
				throw new InvalidOperationException("value contains invalid characters.");
			}
		}

		private static string RemoveTrailingSlash(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			// Only backslashes are removed, however many trail; forward slashes are kept.
			while(value.EndsWith(@"\"))
			{
				value = value.Substring(0, value.Length - 1);
			}

			return value;
		}
	}
}
