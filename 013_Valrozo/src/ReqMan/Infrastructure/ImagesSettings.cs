/*
 * Keeps the image resize switch and the maximum image size under an Images element of the settings
 * XML. The base constructor calls Load, which reads both values, and Save writes them back through
 * the provider.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using System.Xml.Linq;
	using System.Xml.XPath;

	// =============

	public class ImagesSettings : SettingsBase
	{
		// ---------

		private const string DoImageSizeElementName = "DoImageSize";
		private const string ImagesElementName = "Images";
		private const string MaxImageSizeElementName = "MaxImageSize";

		// ---------

		public ImagesSettings(ISettingsFileProvider provider) : base(provider)
		{}

		// ---------

		public bool DoResizeImages { get; set; }

		// ---------

		public int MaxImageSize { get; set; }

		// ---------

		public override void Save()
		{
			Provider.UpdateSettingsElement(settingsElement =>
			{
				settingsElement
					.EnforceElement(ImagesElementName)
					.SetElementValue(MaxImageSizeElementName, MaxImageSize);
			});

			// Each UpdateSettingsElement call loads, edits and saves the whole file on its own.
			// This second pass reloads the document that already holds the new MaxImageSize and
			// adds the flag beside it. EnforceElement reuses the existing Images element rather
			// than adding a second one.
			Provider.UpdateSettingsElement(settingsElement =>
			{
				// The flag is stored in the DoImageSize element, so that name must match the one
				// Load looks for.
				settingsElement
					.EnforceElement(ImagesElementName)
					.SetElementValue(DoImageSizeElementName, DoResizeImages);
			});
		}

		// ---------

		protected override void Load()
		{
			XElement settingsElement = this.Provider.LoadSettingsElement();
			{
				// The two values are read independently: a missing MaxImageSize gives 0 and a
				// missing flag gives false. Non-numeric or non-boolean text makes the cast throw.
				var selectedElement = settingsElement.XPathSelectElement(string.Format("{0}/{1}", ImagesElementName, MaxImageSizeElementName));
				{
					this.MaxImageSize = selectedElement != null ? (int?)selectedElement ?? 0 : 0;
				}
			}
			{
				var selectedElement = settingsElement.XPathSelectElement(string.Format("{0}/{1}", ImagesElementName, DoImageSizeElementName));
				{
					this.DoResizeImages = selectedElement != null ? (bool?)selectedElement ?? false : false;
				}
			}
		}
	}
}
