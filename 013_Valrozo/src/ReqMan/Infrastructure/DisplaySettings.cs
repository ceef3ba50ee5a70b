/*
 * Persists one boolean, FullscreenAtStart, under a Display element of the shared settings XML.
 * Load runs from the SettingsBase constructor and reads the value, and Save writes it back through
 * the provider.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using System.Xml.Linq;
	using System.Xml.XPath;

	// =============

	public class DisplaySettings : SettingsBase
	{
		// ---------

		private const string DisplayElementName = "Display";
		private const string FullscreenAtStartElementName = "FullscreenAtStart";

		// ---------

		public DisplaySettings(ISettingsFileProvider provider) : base(provider)
		{}

		// ---------

		public bool FullscreenAtStart { get; set; }

		// ---------

		public override void Save()
		{
			// The provider reloads the file, runs this lambda on its root and writes the whole
			// document back, so the other sections in the file are kept.
			Provider.UpdateSettingsElement(settingsElement =>
			{
				settingsElement
					.EnforceElement(DisplayElementName)
					.SetElementValue(FullscreenAtStartElementName, FullscreenAtStart);
			});
		}

		// ---------
		
		protected override void Load()
		{
			XElement settingsElement = this.Provider.LoadSettingsElement();
			{
				var selectedElement = settingsElement.XPathSelectElement(string.Format("{0}/{1}", DisplayElementName, FullscreenAtStartElementName));
				{
					// A missing element gives false. Text that is not an XML boolean, such as
					// true, false, 1 or 0, makes the cast throw.
					this.FullscreenAtStart = selectedElement != null ? (bool?)selectedElement ?? false : false;
				}
			}
		}
	}
}
