namespace Valrozo.ReqMan.Infrastructure
{
	using System.Collections.Generic;
	using System.IO;
	using System.Xml.Linq;

	/// <summary>
	/// The file system calls of the settings and library services.
	/// </summary>
	public interface IFileSystemProxy
	{
		IEnumerable<string> DirectoryEnumerateFiles(string path, string searchPatern, SearchOption searchOption);

		bool FileExists(string path);

		XDocument XDocumentLoad(string path);

		void XDocumentSave(XDocument document, string path);
	}
}
