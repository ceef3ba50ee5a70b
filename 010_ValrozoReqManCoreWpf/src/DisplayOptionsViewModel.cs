/*
 * Backs the display options page: a fullscreen-at-start switch forwarded to DisplaySettings and a
 * language picker tied to LanguageSettings. The constructor builds a collection view of the
 * offered languages and positions it on the configured language. It then hooks selection changes,
 * so later picks write the language code back into LanguageSettings. SaveCommand saves both
 * settings objects.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using Infrastructure;
    using Infrastructure.UI;
    using Microsoft.Practices.Prism.Commands;

    public class DisplayOptionsViewModel : ViewModelBase
    {
        private readonly DisplaySettings displaySettings;
        private readonly LanguageSettings languageSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayOptionsViewModel"/> class.
        /// </summary>
        public DisplayOptionsViewModel(
            LanguageSettings languageSettings, 
            DisplaySettings displaySettings)
        {
            Contract.Requires(languageSettings != null, "languageSettings is null.");
            Contract.Requires(displaySettings != null, "displaySettings is null.");

            this.displaySettings = displaySettings;
            this.languageSettings = languageSettings;

            this.SetupAvailableLanguageProperty();

            this.SaveCommand = new DelegateCommand(this.Save);
            base.NotifyPropertyChanged();
        }

        public static string HeaderInfo 
        {
            get { return DisplayOptionsResources.DisplayOptionsHeader; }
        }

        public static string FullscreenAtStartCaption
        {
            get { return DisplayOptionsResources.FullscreenAtStart; }
        }

        public static string LanguageCaption
        {
            get { return DisplayOptionsResources.Language; }
        }

        public bool FullscreenAtStart
        {
            get { return this.displaySettings.FullscreenAtStart; }
            set {this.displaySettings.FullscreenAtStart = value; }
        }

        public ListCollectionView Languages { get; private set; }

        public DelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// Each entry pairs a localized display name (Item1) with the language code kept in
        /// settings (Item2); only Dutch "nl" and English "en" are offered.
        /// </summary>
        private static Tuple<string, string>[] GetAvailableLanguages()
        {
            return new Tuple<string, string>[]
            {
                Tuple.Create<string, string>(DisplayOptionsResources.Dutch, "nl"),
                Tuple.Create<string, string>(DisplayOptionsResources.English, "en")
            };
        }

        private void Save()
        {
            // Both settings objects are saved, because this page edits both of them.
            this.languageSettings.Save();
            this.displaySettings.Save();
        }

        private void SetupAvailableLanguageProperty()
        {
            var languages = GetAvailableLanguages();

            // Matches on the code: a GuiLanguage of "en" selects the English tuple, while a code
            // that is not in the list leaves initialLanguage null.
            var initialLanguage = languages.Where(
                    languageEntry => languageEntry.Item2 == this.languageSettings.GuiLanguage)
                .FirstOrDefault();

            this.Languages = languages.ToListCollectionView();
            this.Languages.MoveCurrentTo(initialLanguage);

            // Subscribed only after the initial MoveCurrentTo, so positioning on the stored
            // language does not write it back; from then on each pick, such as choosing the Dutch
            // entry, sets GuiLanguage to "nl".
            this.Languages.CurrentChanged += (sender, e) =>
            {
                var listCollectionView = sender as ListCollectionView;

                if (listCollectionView == null) return;

                var languageEntry = listCollectionView.CurrentItem as Tuple<string, string>;

                // CurrentItem is null when nothing is selected, and the stored language is then
                // left unchanged.
                if (languageEntry == null) return;

                this.languageSettings.GuiLanguage = languageEntry.Item2;
            };
        }
    }
}
