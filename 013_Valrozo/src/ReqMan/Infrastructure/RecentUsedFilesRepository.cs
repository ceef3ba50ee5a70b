/*
 * Defines how the recent-files list is stored and implements it as a small XML file with a
 * RecentUsedFiles root and one FileName element per path. Reading and writing both swallow file
 * and XML errors, so a broken or unwritable file behaves like an empty list or a skipped save.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;

	// ======================

	public interface IRecentUsedFilesRepository
	{
		IEnumerable<RecentUsedFileItem> GetRecentUsedFileItems();

		void SaveRecentUsedFileItems(IEnumerable<RecentUsedFileItem> items);
	}

	// ======================

	public class RecentUsedFilesAppDataRepository : IRecentUsedFilesRepository
	{
		// ------

		public RecentUsedFilesAppDataRepository(string fileName)
		{
			if (String.IsNullOrEmpty(fileName))
				throw new ArgumentException("fileName is null or empty.", "fileName");
			
			this.FileName = fileName;
		}
		// ------

		public string FileName
		{
			get { return this.fileName; }
			private set { this.fileName = value; }
		}

		private string fileName;

		private const string RootXmlName = "RecentUsedFiles";
		private const string FileNameXmlName = "FileName";

		// ------

		#region IRecentUsedFilesRepository implementation

		public IEnumerable<RecentUsedFileItem> GetRecentUsedFileItems()
		{
			// This is an iterator: nothing is read until the result is enumerated, and each
			// enumeration reads the file again and builds items with fresh Ids.
			if (File.Exists(this.fileName))
			{
				XDocument document = null;
				try
				{
					document = XDocument.Load(this.fileName);
				}
				catch { }

				// A file that fails to load leaves document null, so the sequence is empty.
				if (document != null && document.Root != null)
				{
					foreach (var element in document.Root.Elements(FileNameXmlName))
					{
						string filePath = element.Value;
						// Entries with empty text, or whose file no longer exists, are dropped, so
						// the list shrinks as files disappear. The order follows the XML.
						if (!String.IsNullOrEmpty(filePath) && File.Exists(filePath))
							yield return new RecentUsedFileItem(filePath);
					}
				}
			}
		}

		// ------

		public void SaveRecentUsedFileItems(IEnumerable<RecentUsedFileItem> items)
		{
			// A null list writes nothing and keeps the old file.
			if (items == null)
				return;

			// Items are written in the order given. Only paths are stored, so Ids are not kept.
			var document = new XDocument(
				new XElement(RootXmlName,
					items.Select(x => new XElement(FileNameXmlName, x.FilePath))
				));
			try
			{
				// Errors are swallowed, so a failed save leaves the previous file, if any, and the
				// caller is not told.
				document.Save(this.FileName);
			}
			catch { }
		}
		#endregion
	}
}
