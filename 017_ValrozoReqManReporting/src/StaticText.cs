/*
 * Builds a key-to-text table from XML localization files for a report output type. Create checks
 * its arguments and calls Load, which orders the languages as the main language followed by the
 * fallbacks. Load then reads four layers in turn: application shared, application
 * template-specific, custom shared, custom template-specific. Each later layer overwrites keys
 * from earlier ones, so custom template-specific text wins. Lookups go through the indexer or
 * GetValue, which throw on unknown keys, or through TryGetValue, which returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Valrozo.ReqMan.Infrastructure;

namespace Valrozo.ReqMan.Reporting
{
    public class StaticText
    {
        private readonly Dictionary<string, string> items;
        /// <summary>
        /// Language codes in priority order, set by GetLanguages and read by each loader, so Load
        /// must run GetLanguages first.
        /// </summary>
        private string[] languageItems;

        private StaticText()
        {
            items = new Dictionary<string, string>();
        }

        public string this[string index]
        {
            get { return items[index]; }
        }

        public static StaticText Create(string outputTypeFolder, string language, string fallbackLanguages)
        {
            if (string.IsNullOrEmpty(outputTypeFolder))
            {
                throw new ArgumentException("outputTypeFolder is null or empty.", "outputTypeFolder");
            }

            if (string.IsNullOrEmpty(language))
            {
                throw new ArgumentException("language is null or empty.", "language");
            }

            var staticText = new StaticText();
            staticText.Load(outputTypeFolder, language, fallbackLanguages);

            return staticText;
        }

        public IEnumerable<string> GetKeys()
        {
            return items.Keys;
        }

        public string GetValue(string key)
        {
            System.Diagnostics.Contracts.Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(key), "key is null or empty.");

            return items[key];
        }

        /// <summary>
        /// Calling Load again merges new files over the existing entries rather than clearing them.
        /// </summary>
        public void Load(string outputTypeFolder, string language, string fallbackLanguages)
        {
            GetLanguages(language, fallbackLanguages);

            LoadApplicationShared();
            LoadApplicationTemplateSpecific(outputTypeFolder);
            LoadCustomShared();
            LoadCustomTemplateSpecific(outputTypeFolder);
        }

        public string TryGetValue(string key)
        {
            System.Diagnostics.Contracts.Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(key), "key is null or empty.");

            string value;
            if (!items.ContainsKey(key))
            {
                value = string.Empty;
            }
            else
            {
                value = items[key] ?? string.Empty;
            }

            return value;
        }

        private void AddValueToDictionay(string key, string value)
        {
            // Empty keys and values are skipped, so an empty entry in a later layer cannot blank
            // out text from an earlier one; a duplicate key replaces the earlier value.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
            {
                return;
            }

            if (items.ContainsKey(key))
            {
                items[key] = value;
            }
            else
            {
                items.Add(key, value);
            }
        }

        private void GetLanguages(string language, string fallbackLanguages)
        {
            // Joins the language and the fallbacks with ';' and then drops empty parts: language
            // de with fallbacks en;;fr gives de;en;;fr and then [de, en, fr]. A null fallback list
            // leaves just the main language.
            string languages = string.Format("{0};{1}", language, fallbackLanguages ?? string.Empty);
            languageItems = languages.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void LoadApplicationShared()
        {
            foreach (var lang in languageItems)
            {
                var path = PathHelper.GetApplicationTemplateLocalizationPath(lang);
                // Only the first language whose file exists is read for this layer; a key missing
                // from that file is not looked up in a fallback language's file of the same layer.
                if (File.Exists(path))
                {
                    LoadTextFromFile(path);
                    return;
                }
            }
        }

        private void LoadApplicationTemplateSpecific(string outputTypeFolder)
        {
            foreach (var lang in languageItems)
            {
                var path = PathHelper.GetApplicationTemplateLocalizationPath(lang, outputTypeFolder);
                if (File.Exists(path))
                {
                    LoadTextFromFile(path);
                    return;
                }
            }
        }

        private void LoadCustomShared()
        {
            foreach (var lang in languageItems)
            {
                var path = PathHelper.GetCustomTemplateLocalizationPath(lang);
                if (File.Exists(path))
                {
                    LoadTextFromFile(path);
                    return;
                }
            }
        }

        private void LoadCustomTemplateSpecific(string outputTypeFolder)
        {
            foreach (var lang in languageItems)
            {
                var path = PathHelper.GetCustomTemplateLocalizationPath(lang, outputTypeFolder);
                if (File.Exists(path))
                {
                    LoadTextFromFile(path);
                    return;
                }
            }
        }

        private void LoadTextFromFile(string path)
        {
            try
            {
                // Reads only the StringValue elements directly under the root; a file that fails
                // to load is ignored, and entries added before a failure stay.
                var doc = XDocument.Load(path);
                var stringValueElements = doc.Root.Elements("StringValue");
                foreach (var stringValueElement in stringValueElements)
                {
                    ProcessStringValueElement(stringValueElement);
                }
            }
            catch
            {
                // Ignore Exception. This is a fallback solution.
            }
        }

        private void ProcessStringValueElement(XElement stringValueElement)
        {
            try
            {
                // A StringValue without a key attribute makes Attribute return null, and the
                // resulting exception skips just that element; Value is the element's full text
                // content.
                var key = stringValueElement.Attribute("key").Value;
                var value = stringValueElement.Value;
                AddValueToDictionay(key, value);
            }
            catch
            {
                // Ignore Exception. This is a fallback solution.
            }
        }

        public IEnumerable<string> GetValues()
        {
            return items.Values;
        }
    }
}
