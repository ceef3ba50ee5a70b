/*
 * Reads and writes the settings XML file through a file system proxy, with the file path injected
 * by Unity under the name SettingsPath. Every call loads the file anew, so each settings section
 * edits the current content and nothing is cached between calls.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using System;
	using System.Diagnostics.Contracts;
	using System.Xml.Linq;
	using Unity;

	// =============

	public class SettingsFileProvider : ISettingsFileProvider
	{
		// ---------

		public SettingsFileProvider(IFileSystemProxy fileSystemProxy, [Dependency("SettingsPath")] string settingsFilePath)
		{
			Contract.Requires(fileSystemProxy != null);
			Contract.Requires(!String.IsNullOrEmpty(settingsFilePath));

			this.FileSystemProxy = fileSystemProxy;
			this.SettingsFilePath = settingsFilePath;					
		}

		// ---------

		public IFileSystemProxy FileSystemProxy 
		{ get; private set; }

		// ---------

		public string SettingsFilePath 
		{ get; private set; }
		
		// ---------

		public XElement LoadSettingsElement()
		{
			// The root returned is a fresh in-memory copy; changes to it reach the file only when
			// made inside UpdateSettingsElement.
			XDocument settingsDocument = GetSettingsDocument();
			return settingsDocument.Root;
		}

		// ---------

		public void UpdateSettingsElement(Action<XElement> beforeSave)
		{
			Contract.Requires(beforeSave != null);

			XDocument settingsDocument = GetSettingsDocument();
			beforeSave(settingsDocument.Root);
			
			// The whole document is saved, so a missing file is created here on the first update.
			this.FileSystemProxy.XDocumentSave(settingsDocument, this.SettingsFilePath);
		}

		// ---------

		private XDocument GetSettingsDocument()
		{
			if (this.FileSystemProxy.FileExists(this.SettingsFilePath))				
				return this.FileSystemProxy.XDocumentLoad(this.SettingsFilePath);
			// With no file yet, an empty Settings root is returned, so readers find no values and
			// use their defaults.
			return new XDocument(new XElement("Settings"));
		}
	}
}
