/*
 * Holds one recent file path with a random Id. The path must be non-empty, and both values are
 * fixed after construction.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using System;

	// =========

	public class RecentUsedFileItem
	{
		// ------

		public RecentUsedFileItem(string filePath)
		{
			if (String.IsNullOrEmpty(filePath))
				throw new ArgumentException("filePath is null or empty.", "filePath");
			// The Id is a GUID without hyphens, 32 hex characters. Each new item gets a new Id,
			// even for a path seen before.
			this.Id = Guid.NewGuid().ToString().Replace("-", String.Empty);
			this.FilePath = filePath;
		}

		// ------

		public string FileName
		{ get { return System.IO.Path.GetFileName(this.FilePath); } }
			

		public string FilePath
		{ get; private set; }
		
		
		public string Id
		{ get; private set; }
	}
}
