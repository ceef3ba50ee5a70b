/*
 * Stores the GUI language code under Localization/GuiLanguage in the settings XML. When nothing is
 * stored, Load uses the current thread's UI culture if it is English or Dutch, and English
 * otherwise.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using System;
	using System.Linq;
	using System.Threading;
	using System.Xml.Linq;
	using System.Xml.XPath;

	// =============

	public class LanguageSettings : SettingsBase
	{
		// ---------

		private static readonly string[] SupportedLanguages = new [] { "en", "nl" };

		private const string FallbackLanguageCode = "en";
		private const string GuiLanguageElementName = "GuiLanguage";
		private const string LocalizationElementName = "Localization";

		// ---------

		public LanguageSettings(ISettingsFileProvider provider) : base(provider)
		{}

		// ---------

		public string GuiLanguage { get; set; }

		// ---------

		public override void Save()
		{
			Provider.UpdateSettingsElement(settingsElement =>
			{
				// SetElementValue removes the GuiLanguage element when GuiLanguage is null, so the
				// next Load picks the default again.
				settingsElement
					.EnforceElement(LocalizationElementName)
					.SetElementValue(GuiLanguageElementName, GuiLanguage);
			});
		}

		// ---------

		protected override void Load()
		{
			XElement settingsElement = this.Provider.LoadSettingsElement();
			// The string cast of a missing element yields null, which triggers the default. An
			// empty element yields an empty string, which is kept.
			this.GuiLanguage = 
				(string)settingsElement.XPathSelectElement(
					string.Format("{0}/{1}", LocalizationElementName, GuiLanguageElementName)) ?? GetDefaultLanguageCode();
		}

		// ------

		private static string GetDefaultLanguageCode()
		{
			// For example, a culture of nl-BE gives nl, which is supported, while fr-FR gives fr
			// and falls back to en.
			string code = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
			if (SupportedLanguages.Contains(code))
				return code;
			return FallbackLanguageCode;
		}
	}
}
