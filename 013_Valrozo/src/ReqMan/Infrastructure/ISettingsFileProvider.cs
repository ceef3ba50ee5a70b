namespace Valrozo.ReqMan.Infrastructure
{
	using System;
	using System.Xml.Linq;

	/// <summary>
	/// Reads and writes the root element of the settings file.
	/// </summary>
	public interface ISettingsFileProvider
	{
		XElement LoadSettingsElement();

		/// <summary>
		/// Loads the settings, lets the action change them and writes them back.
		/// </summary>
		void UpdateSettingsElement(Action<XElement> beforeSave);
	}
}
