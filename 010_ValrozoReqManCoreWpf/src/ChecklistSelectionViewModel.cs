/*
 * Backs a dialog where the user picks a checklist from the library catalog, narrows the list by
 * language and enters a name and folder for a new project. The constructor builds two collection
 * views from the catalog and hooks their CurrentChanged events. A change of the language filter
 * swaps the filter on Items, and a change of the current checklist rebuilds the FlowDocument
 * exposed as CheckListInformation. Every change to Projectname or ProjectLocation reruns the
 * validity check and reports the result through SetOkEnabledAction, which the host must assign
 * before the check reports anything. GetSelected hands back the current entry stamped with the
 * chosen name and folder.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Practices.Prism.Commands;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;
using Path = System.IO.Path;

namespace Valrozo.ReqMan.Core.Wpf
{
    [ContractVerification(true)]
    public class ChecklistSelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Creates new instance of <see cref="ChecklistSelectionViewModel"/>
        /// </summary>
        /// <param name="availableChecklistsService">Service that contains all available checklists.</param>
        public ChecklistSelectionViewModel(ILibraryCatalogProvider availableChecklistsService)
        {
            // Throws ArgumentNullException for a null service before any collection view is built.
            Contract.Requires<ArgumentNullException>(availableChecklistsService != null, "availableChecklistsService is null.");

            FileBrowseCommand = new DelegateCommand(FileBrowseCommandOnExecute);

            SetData(availableChecklistsService);

            // ProjectLocation is assigned before Projectname because GetDefaultProjectName probes
            // for existing folders under ProjectLocation. Both setters run the validity check, but
            // it returns at once here because SetOkEnabledAction is still null.
            ProjectLocation = PathHelper.ProjectFolder;
            Projectname = GetDefaultProjectName();                        
        }
        
        /// <summary>
        /// Label and placeholder texts are exposed as static properties for binding. The location
        /// placeholder is the same default folder that the constructor assigns.
        /// </summary>
        public static string ProjectLocationPropertyLabelText
        { get { return ChecklistSelectionResource.ProjectLocationLabelText; } }

        public static string ProjectLocationPropertyNullText
        { get { return PathHelper.ProjectFolder; } }

        public static string ProjectnamePropertyLabelText
        { get { return ChecklistSelectionResource.ProjectNameLabelText; } }

        public static string ProjectnamePropertyNullText
        { get { return ChecklistSelectionResource.ProjectNameNullText; } }

        /// <summary>
        /// Sentinel stored as Item2 of the first language tuple. Selecting that tuple removes the
        /// filter instead of matching a language.
        /// </summary>
        private const string STR_ShowAllLanguagesFilter = "show_all";

        /// <summary>
        /// Gets the available language filters.
        /// </summary>
        public ListCollectionView AvailableLanguageFilters { get; private set; }

        /// <summary>
        /// Only assigned in Items_CurrentChanged, which builds a whole new document for each
        /// selection rather than editing this one.
        /// </summary>
        private FlowDocument checkListInformation;

        /// <summary>
        /// Gets the information of the checklist.
        /// </summary>
        public FlowDocument CheckListInformation
        {
            get
            {
                return this.checkListInformation;
            }

            private set
            {
                this.checkListInformation = value;
                this.NotifyPropertyChanged("CheckListInformation");
            }
        }

        /// <summary>
        /// Gets the file browse command
        /// </summary>
        public DelegateCommand FileBrowseCommand { get; private set; }

        /// <summary>
        /// Gets the checklists.
        /// </summary>
        public ListCollectionView Items { get; private set; }

        private string projectLocation;
        /// <summary>
        /// Gets or sets the project location.
        /// </summary>
        public string ProjectLocation
        {
            get
            {
                return projectLocation;
            }
            // Each assignment, including the one made after the folder dialog, notifies the view
            // and then re-evaluates whether OK may be enabled.
            set
            {
                projectLocation = value;
                NotifyPropertyChanged("ProjectLocation");

                CheckIfProjectNameAndLocationIsValid();
            }
        }

        private string projectname;
        /// <summary>
        /// Gets or sets the projectname.
        /// </summary>
        public string Projectname
        {
            get
            {
                return projectname;
            }
            // Follows the same flow as ProjectLocation: notify first, then revalidate the name and
            // location pair.
            set
            {
                projectname = value;
                NotifyPropertyChanged("Projectname");

                CheckIfProjectNameAndLocationIsValid();
            }
        }

        /// <summary>
        /// Callback that the host supplies to enable or disable its OK button. Until it is set,
        /// CheckIfProjectNameAndLocationIsValid returns without reporting anything.
        /// </summary>
        public Action<bool> SetOkEnabledAction { get; set; }

        /// <summary>
        /// Creates a paragraph that shows the image of the given library catalog entry
        /// </summary>
        /// <param name="entry">The library catalog entry.</param>
        /// <param name="document">The document that holds the styles.</param>
        /// <returns>
        /// A paragraph with the image floated right, or null if the entry has no image
        /// </returns>
        public static Paragraph CreateParagraphWithImage(LibraryCatalogEntry entry, FlowDocument document)
        {
            Contract.Requires(entry != null, "entry is null.");
            Contract.Requires(document != null, "document is null.");

            Paragraph result = null;

            // An entry with no image bytes, or with an empty array, yields null, and the caller
            // skips the paragraph.
            if (entry.Image != null
             && entry.Image.Length > 0)
            {
                var image = new Image() { Source = ImageFromBytes(entry.Image) };
                var container = new BlockUIContainer(image);

                var floater = new Floater();
                // The FloatRight and ZeroMargin keys must be resolvable from the document's
                // resources, and FindResource throws when a key is missing. Items_CurrentChanged
                // merges the resource dictionary into the document before it calls here.
                floater.Style = document.FindResource("FloatRight") as Style;
                floater.Blocks.Add(container);

                result = new Paragraph();
                result.Style = document.FindResource("ZeroMargin") as Style;
                result.Inlines.Add(floater);
            }

            return result;
        }

        /// <summary>
        /// Converts the given bytes to a image.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns>The bitmap Image</returns>
        public static BitmapImage ImageFromBytes(byte[] bytes)
        {
            Contract.Requires(bytes != null && bytes.Length > 0, "bytes is null or empty.");

            using (var stream = new MemoryStream(bytes))
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = stream;
                // OnLoad makes EndInit read the whole stream into the image, so the bitmap stays
                // usable after the using block disposes the MemoryStream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();

                return image;
            }
        }

        /// <summary>
        /// Determines whether the specified projectname and projectlocation exist.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="projectLocation">The project location.</param>
        /// <returns>
        ///   <c>true</c> if the project exists; otherwise, <c>false</c>.
        /// </returns>
        public static bool ProjectExists(string projectName, string projectLocation)
        {
            Contract.Requires(!String.IsNullOrEmpty(projectName), "projectName is null or empty.");
            Contract.Requires(!String.IsNullOrEmpty(projectLocation), "projectLocation is null or empty.");

            // Returns true when a folder named projectName already exists directly under
            // projectLocation. Path.Combine inserts the separator when needed.
            return Directory.Exists(Path.Combine(projectLocation, projectName));
        }

        /// <summary>
        /// Gets the selected entry from the checklist.
        /// </summary>
        /// <returns>The selected catalog entry.</returns>
        public LibraryCatalogEntry GetSelected()
        {
            // Returns null when the view has no current item. Otherwise the entry is updated in
            // place, so it carries the name and location as they stand now, even if they were
            // edited after the entry was selected.
            var result = Items.CurrentItem as LibraryCatalogEntry;
            
            if (result != null)
            {
                result.Projectname = Projectname;
                result.ProjectLocation = ProjectLocation;
            }

            return result;
        }

        /// <summary>
        /// Gets the selected language filter from the available language filters
        /// </summary>
        /// <returns>Selected language filter.</returns>
        public Tuple<string, string> GetSelectedLanguageFilter()
        {
            return AvailableLanguageFilters.CurrentItem as Tuple<string, string>;
        }

        /// <summary>
        /// Determines whether the specified entry should be visible, based on the selected language filter.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns>True if the item should be visible, false if the item should not be visible</returns>
        public bool LanguageFilter(object entry)
        {
            // Used as the Items filter predicate and called once per entry. The comparison ignores
            // case, so with a selected tuple whose Item2 is "en-US", an entry whose Language is
            // "en-us" stays visible.
            var checklistEntry = entry as LibraryCatalogEntry;
            Tuple<string, string> selectedLanguage = GetSelectedLanguageFilter();

            return checklistEntry.Language.Equals(selectedLanguage.Item2, StringComparison.OrdinalIgnoreCase);
        }

        private void AvailableLanguageFilters_CurrentChanged(object sender, EventArgs e)
        {
            Tuple<string, string> selectedLanguage = GetSelectedLanguageFilter();

            // Choosing the sentinel tuple clears the filter so every entry shows. Any other choice
            // installs LanguageFilter, and assigning Filter makes the view re-evaluate each entry
            // against the newly current tuple.
            if (selectedLanguage.Item2 == STR_ShowAllLanguagesFilter)
            {
                Items.Filter = null;
            }
            else
            {
                Items.Filter = LanguageFilter;
            }
        }

        private void CheckIfProjectNameAndLocationIsValid()
        {
            if (SetOkEnabledAction == null) { return; }

            // The pair is valid only when both values are non-blank and pass the ProjectFileInfo
            // character checks. The project folder that ProjectFileInfo derives from them must
            // also not exist yet. Any exception while deriving that folder counts as invalid.
            bool isValid = false;
            if (!string.IsNullOrWhiteSpace(ProjectLocation)
                && !ProjectFileInfo.ContainsInvalidPathCharacters(ProjectLocation)
                && !string.IsNullOrWhiteSpace(Projectname)
                && !ProjectFileInfo.ContainsInvalidFileNameCharacters(Projectname))
            {
                try
                {
                    var projectInfo = ProjectFileInfo.FromLocationAndProjectName(ProjectLocation, projectname);
                    isValid = !projectInfo.DirectoryInfo.Exists;                    
                }
                catch
                {
                    isValid = false;
                }
            }

            SetOkEnabledAction(isValid);
        }

        private void FileBrowseCommandOnExecute()
        {
            // The dialog starts in the default project folder, which is created first if it is
            // missing.
            var rootDirectory = PathHelper.ProjectFolder;

            // This is probably not necesssary. I have never seen Windows configured without a MyDocuments folder.
            if (!Directory.Exists(rootDirectory))
            {
                try
                {
                    Directory.CreateDirectory(rootDirectory);
                }
                catch
                {
                    // When the folder cannot be created, an empty SelectedPath leaves the dialog's
                    // start position to its own default.
                    rootDirectory = string.Empty;
                }
            }

            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = ChecklistSelectionResource.FolderBrowseDescription;
            dialog.SelectedPath = rootDirectory;

            var result = dialog.ShowDialog();

            // Only a confirmed choice replaces ProjectLocation, and the setter then revalidates
            // the pair. Cancelling keeps the current location.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                ProjectLocation = dialog.SelectedPath;
            }
        }

        private string GetDefaultProjectName()
        {
            // Fills the resource format string with 1, 2, 3 and so on, and returns the first name
            // with no existing folder under ProjectLocation. For example, if the names for 1 and 2
            // already exist as folders, the loop stops at 3. ProjectLocation must already be set,
            // since ProjectExists requires a non-empty location.
            string projectName = null;
            int i = 0;
            do
            {
                i++;
                projectName = String.Format(ChecklistSelectionResource.DefaultProjectNameFormatString, i);
            } while (ProjectExists(projectName, ProjectLocation));

            return projectName;
        }

        private void hlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the link's absolute URI to Process.Start. Marking the event handled stops the
            // hyperlink's own navigation inside the document.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void Items_CurrentChanged(object sender, EventArgs e)
        {
            // When there is no current item, the previously built document stays in place.
            var entry = Items.CurrentItem as LibraryCatalogEntry;

            if (entry != null)
            {
                // Save current selected values of projectname and location on the entry
                entry.Projectname = Projectname;
                entry.ProjectLocation = ProjectLocation;

                FlowDocument scopeFlowdocument = null;
                FlowDocument flowDocument = new FlowDocument();
                // This dictionary must be merged before any FindResource call below, so the keyed
                // styles can be found through the document's resources.
                flowDocument.Resources.MergedDictionaries.Add(new ResourceDictionary()
                {
                    Source = new Uri("/Valrozo.ReqMan.Core.Wpf;component/Source/Views/ChecklistSelectionView/FlowDocumentResource.xaml", UriKind.RelativeOrAbsolute),
                });
                
                flowDocument.Background = Brushes.White;
                flowDocument.FontFamily = new FontFamily("Verdana");
                flowDocument.FontSize = 12;

                if (entry.Image != null)
                {
                    var imageParagraph = CreateParagraphWithImage(entry, flowDocument);
                    if (imageParagraph != null)
                    {
                        flowDocument.Blocks.Add(imageParagraph);
                    }
                }

                Paragraph header = new Paragraph();
                
                header.Inlines.Add(new Run(entry.DisplayName));
                flowDocument.Blocks.Add(header);
                header.Style = flowDocument.FindResource("Header") as Style;

                Paragraph languages = new Paragraph();
                if (entry.Language != null)
                {
                    // Language holds a culture name, and the paragraph shows that culture's native
                    // name after the label.
                    CultureInfo culture = new CultureInfo(entry.Language);
                    languages.Inlines.Add(new Run(ChecklistSelectionResource.LanguageLabel + " "));
                    languages.Inlines.Add(new Run(culture.NativeName));
                    
                    languages.Inlines.Add(new LineBreak());
                }

                // The languages paragraph is added even when Language is null; in that case it is
                // simply empty.
                flowDocument.Blocks.Add(languages);
                languages.Style = flowDocument.FindResource("ZeroMargin") as Style;

                if (entry.Scope != null)
                {
                    // Scope holds XAML text whose root must be a FlowDocument, and its blocks are
                    // appended after the header and languages. ToArray takes a copy, so the loop
                    // does not enumerate the parsed document's own collection while blocks are
                    // moved into flowDocument.
                    scopeFlowdocument = XamlReader.Parse(entry.Scope) as FlowDocument;

                    var blocks = scopeFlowdocument.Blocks.ToArray();
                    
                    foreach (var block in blocks)
                    {
                        flowDocument.Blocks.Add(block);
                    }
                }

                // Footer, contains information about source
                {
                    var footer = new Paragraph();
                    // The 12-unit top margin separates the footer from the scope content. The
                    // footer holds the optional source text and link.
                    footer.Margin = new Thickness(0, 12, 0, 0);
                    if (entry.SourceDescription != null)
                    {
                        footer.Inlines.Add(new Run(entry.SourceDescription));
                        footer.Inlines.Add(new LineBreak());
                    }

                    if (entry.SourceLink != null)
                    {
                        var hlink = new Hyperlink(new Run(ChecklistSelectionResource.SourceLinkLabel));
                        // The Uri(string) constructor accepts only an absolute URI, and
                        // hlink_RequestNavigate later opens its AbsoluteUri.
                        hlink.NavigateUri = new Uri(entry.SourceLink);
                        hlink.RequestNavigate += new RequestNavigateEventHandler(hlink_RequestNavigate);

                        footer.Inlines.Add(hlink);
                    }

                    flowDocument.Blocks.Add(footer);
                    footer.Style = flowDocument.FindResource("Footer") as Style;
                }
                flowDocument.Style = flowDocument.FindResource("Document") as Style;
                // Assigning through the property raises PropertyChanged, so the bound viewer
                // switches to the new document.
                CheckListInformation = flowDocument;
            }
        }

        private void SetData(ILibraryCatalogProvider availableChecklistsService)
        {
            Contract.Requires(availableChecklistsService != null, "availableChecklistsService is null.");

            // Both views are created once and keep their CurrentChanged handlers for the lifetime
            // of the view model.
            Items = availableChecklistsService.Catalogus.ToListCollectionView();
            Items.CurrentChanged += new EventHandler(Items_CurrentChanged);

            LibraryCatalogus libraryCatalog = availableChecklistsService.Catalogus;

            // Builds one tuple per catalog language: Item1 is the culture's display name shown in
            // the list, and Item2 is the culture name that LanguageFilter compares against.
            // Distinct relies on tuple value equality, so several entries in one language produce
            // a single filter.
            var languages = libraryCatalog.Select((catalogusEntry) =>
                Tuple.Create(new CultureInfo(catalogusEntry.Language).DisplayName, catalogusEntry.Language)).Distinct().ToList();

            // The sentinel tuple is inserted at index 0, so it heads the filter list.
            languages.Insert(0, Tuple.Create(ChecklistSelectionResource.All, STR_ShowAllLanguagesFilter));

            AvailableLanguageFilters = languages.ToListCollectionView();
            AvailableLanguageFilters.CurrentChanged += new EventHandler(AvailableLanguageFilters_CurrentChanged);
        }        
    }
}
