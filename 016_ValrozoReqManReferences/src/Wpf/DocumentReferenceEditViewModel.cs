/*
 * Backs an edit form for a document reference by holding editable copies of a ReferenceItem's
 * fields. It moves them to and from the item through the two EditItemViewModel overrides and
 * exposes commands to pick, open and categorise the document. Browsing copies the chosen file
 * through ReferenceUtilities and records its original, relative and absolute paths, and fills in
 * the name when it is empty. The open-file and open-URL commands re-check their availability
 * whenever the absolute path or the URL setter stores a new value. The static properties only hand
 * resource strings to the view.
 */
namespace Valrozo.ReqMan.References.Wpf
{
    using System;
    using System.Diagnostics.Contracts;
    using System.IO;
    using System.Linq;
    using Valrozo.ReqMan.Core.Wpf;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.References.Model;
    using Microsoft.Practices.Prism.Commands;

    public class DocumentReferenceEditViewModel : EditItemViewModel<ReferenceItem>
    {
        #region Fields

        /// <summary>
        /// Factory called each time the category editor opens, so every dialog gets a freshly
        /// created list view.
        /// </summary>
        private readonly Func<DocumentCategoryListView> createReferenceTypesListView;
        private readonly IMessageBoxService messageBoxService;
        private readonly IOpenFileService openFileService;
        private readonly ReferenceUtilities referenceUtilities;
        /// <summary>
        /// Backing fields for the properties that raise change notifications; the other edit fields
        /// are plain auto-properties.
        /// </summary>
        private ReferenceType documentCategory;
        private string filePath;
        private string name;
        private string url;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// All five dependencies must be non-null. The repository is not stored: it is read once
        /// here, and DocumentCategories is built from that single GetAll result.
        /// </summary>
        public DocumentReferenceEditViewModel(
            IReferenceTypeRepository referenceTypeRepository, 
            IOpenFileService openFileService, 
            IMessageBoxService messageBoxService, 
            ReferenceUtilities referenceUtilities, 
            Func<DocumentCategoryListView> createReferenceTypesListView)
        {
            Contract.Requires(referenceTypeRepository != null, "referenceTypeRepository is null.");
            Contract.Requires(openFileService != null, "openFileService is null.");
            Contract.Requires(messageBoxService != null, "messageBoxService is null.");
            Contract.Requires(referenceUtilities != null, "referenceUtilities is null.");
            Contract.Requires(createReferenceTypesListView != null, "createReferenceTypesListView is null.");
            this.openFileService = openFileService;
            this.messageBoxService = messageBoxService;
            this.referenceUtilities = referenceUtilities;
            this.createReferenceTypesListView = createReferenceTypesListView;
            var collection = referenceTypeRepository.GetAll();
            // The ordering function passed here sorts the categories by their Name.
            this.DocumentCategories = new SortedLookupList<ReferenceType>(
                collection, 
                i =>
                i.OrderBy(p => p.Name));
            this.BrowseFileCommand = new DelegateCommand(this.BrowseFileCommandOnExecute);
            // Both launch commands get a can-execute delegate, which is re-queried when the
            // AbsoluteLocalFilePath or Url setters call RaiseCanExecuteChanged.
            this.LaunchFileCommand = new DelegateCommand(this.LaunchFileCommandOnExecute, this.LaunchFileCommandOnCanExecute);
            this.LaunchUrlCommand = new DelegateCommand(this.LaunchUrlCommandOnExecute, this.LaunchUrlCommandOnCanExecute);
            // Managing categories is always available, so no can-execute delegate is supplied.
            this.EditDocumentCategoriesCommand = new DelegateCommand(this.EditDocumentCategoriesCommandOnExecute);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Each static property from here on returns one DocumentReferenceResources string for the
        /// view's titles, placeholder texts and tooltips. Some resource names differ from the
        /// property names, for example FilePath maps to File, Url to URL, and the edit-categories
        /// tooltip to ManageDocumentCategoriesCommandHint.
        /// </summary>
        public static string AuthorPropertyNullText
        {
            get
            {
                return DocumentReferenceResources.AuthorPropertyNullText;
            }
        }

        public static string AuthorPropertyTitle
        {
            get
            {
                return DocumentReferenceResources.AuthorPropertyTitle;
            }
        }

        public static string DescriptionPropertyNullText
        {
            get
            {
                return DocumentReferenceResources.DescriptionPropertyNullText;
            }
        }

        public static string DescriptionPropertyTitle
        {
            get
            {
                return DocumentReferenceResources.DescriptionPropertyTitle;
            }
        }

        public static string DocumentCategoryPropertyNullText
        {
            get
            {
                return DocumentReferenceResources.DocumentCategoryPropertyNullText;
            }
        }

        public static string DocumentCategoryPropertyTitle
        {
            get
            {
                return DocumentReferenceResources.DocumentCategoryPropertyTitle;
            }
        }

        public static string DocumentSectionPropertyNullText
        {
            get
            {
                return DocumentReferenceResources.DocumentSectionPropertyNullText;
            }
        }

        public static string DocumentSectionPropertyTitle
        {
            get
            {
                return DocumentReferenceResources.DocumentSectionPropertyTitle;
            }
        }

        public static string EditDocumentCategoriesCommandTooltip
        {
            get
            {
                return DocumentReferenceResources.ManageDocumentCategoriesCommandHint;
            }
        }

        public static string FilePathPropertyNullText
        {
            get
            {
                return DocumentReferenceResources.FilePropertyNullText;
            }
        }

        public static string FilePathPropertyTitle
        {
            get
            {
                return DocumentReferenceResources.FilePropertyTitle;
            }
        }

        public static string LaunchFileCommandTooltip
        {
            get
            {
                return DocumentReferenceResources.LaunchFileCommandTooltip;
            }
        }

        public static string LaunchUrlCommandTooltip
        {
            get
            {
                return DocumentReferenceResources.LaunchUrlCommandTooltip;
            }
        }

        public static string NamePropertyNullText
        {
            get
            {
                return DocumentReferenceResources.NamePropertyNullText;
            }
        }

        public static string NamePropertyTitle
        {
            get
            {
                return DocumentReferenceResources.NamePropertyTitle;
            }
        }

        public static string PublicationNumberPropertyNullText
        {
            get
            {
                return DocumentReferenceResources.PublicationNumberPropertyNullText;
            }
        }

        public static string PublicationNumberPropertyTitle
        {
            get
            {
                return DocumentReferenceResources.PublicationNumberPropertyTitle;
            }
        }

        public static string PublisherPropertyNullText
        {
            get
            {
                return DocumentReferenceResources.PublisherPropertyNullText;
            }
        }

        public static string PublisherPropertyTitle
        {
            get
            {
                return DocumentReferenceResources.PublisherPropertyTitle;
            }
        }

        public static string UrlPropertyNullText
        {
            get
            {
                return DocumentReferenceResources.URLPropertyNullText;
            }
        }

        public static string UrlPropertyTitle
        {
            get
            {
                return DocumentReferenceResources.URLPropertyTitle;
            }
        }

        public static string YearPropertyNullText
        {
            get
            {
                return DocumentReferenceResources.YearPropertyNullText;
            }
        }

        public static string YearPropertyTitle
        {
            get
            {
                return DocumentReferenceResources.YearPropertyTitle;
            }
        }

        /// <summary>
        /// Path of the local copy used to open the document. The setter is private and is reached
        /// only from BrowseFileCommandOnExecute and SetModelFromItem.
        /// </summary>
        public string AbsoluteLocalFilePath
        {
            get
            {
                return this.filePath;
            }

            private set
            {
                // An unchanged value returns early, so neither the notification nor the command
                // re-query fires for it.
                if (this.filePath == value)
                {
                    return;
                }

                this.filePath = value;
                this.NotifyPropertyChanged("AbsoluteLocalFilePath");
                // LaunchFileCommand is created in the constructor before any path can be set, so
                // this call always has a command to notify.
                this.LaunchFileCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Author, Description, DocumentSection, PublicationNumber, Publisher and Year raise no
        /// PropertyChanged. Their values move between the view model and the item only in
        /// SetModelFromItem and SetItemFromModel.
        /// </summary>
        public string Author { get; set; }

        public DelegateCommand BrowseFileCommand { get; private set; }

        public string Description { get; set; }

        public SortedLookupList<ReferenceType> DocumentCategories { get; set; }
        
        /// <summary>
        /// Values are compared with == before storing, so assigning the current category again
        /// raises no notification.
        /// </summary>
        public ReferenceType DocumentCategory
        {
             get
             {
                 return this.documentCategory;
             }

             set
             {
                 if (this.documentCategory == value)
                 {
                     return;
                 }

                 this.documentCategory = value;
                 this.NotifyPropertyChanged("DocumentCategory");
             }
        }

        public string DocumentSection { get; set; }

        public DelegateCommand EditDocumentCategoriesCommand { get; private set; }

        public DelegateCommand LaunchFileCommand { get; private set; }

        public DelegateCommand LaunchUrlCommand { get; private set; }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (this.name == value)
                {
                    return;
                }

                this.name = value;
                this.NotifyPropertyChanged("Name");
            }
        }

        public string PublicationNumber { get; set; }

        public string Publisher { get; set; }

        /// <summary>
        /// The setter re-queries LaunchUrlCommand, so the open-URL button follows the text as it
        /// becomes empty or non-empty.
        /// </summary>
        public string Url
        {
            get 
            { 
                return this.url; 
            }

            set
            {
                if (this.url == value)
                {
                    return;
                }

                this.url = value;
                this.NotifyPropertyChanged("Url");
                this.LaunchUrlCommand.RaiseCanExecuteChanged();
            }
        }

        public string Year { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Neither of these two paths is exposed to the view. Each is filled either by a successful
        /// browse or from the item, and both are written back in SetItemFromModel.
        /// </summary>
        private string OriginalFilePath { get; set; }

        private string RelativeLocalFilePath { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Lets the user choose a file, copies it into the local document location and points the
        /// reference at the copy.
        /// </summary>
        public void BrowseFileCommandOnExecute()
        {
            bool? fileSelected = this.ShowFileDialogForReferenceSelection();
            // Execution continues only when the dialog returned true and the selected file still
            // exists. A cancelled dialog, a null result or a missing file leaves the current
            // values as they are.
            if (fileSelected == null || !fileSelected == true || !File.Exists(this.openFileService.FileName))
            {
                return;
            }

            CopyLocalResult copyLocalResult;
            // Any exception from the copy shows an error message and returns before any path is
            // assigned, so the earlier paths stay together and consistent.
            try
            {
                copyLocalResult = this.referenceUtilities.CopyDocumentLocale(this.openFileService.FileName);
            }
            catch
            {
                this.messageBoxService.ShowError(DocumentReferenceResources.CopyDocumentToLocalFolderErrorMessage);
                return;
            }

            // The three paths are assigned only after a successful copy. AbsoluteLocalFilePath is
            // set last, and its setter re-queries LaunchFileCommand.
            this.OriginalFilePath = this.openFileService.FileName;
            this.RelativeLocalFilePath = copyLocalResult.RelativePath;
            this.AbsoluteLocalFilePath = copyLocalResult.AbsolutePath;
            // The default name comes from the copy's absolute path, not from the chosen file. If
            // AbsolutePath ends in Spec.pdf, Name becomes Spec. A name the user already entered is
            // kept.
            if (string.IsNullOrEmpty(this.Name))
            {
                this.Name = Path.GetFileNameWithoutExtension(this.AbsoluteLocalFilePath);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes every edit field into the given item, including the three paths and the chosen
        /// category. A null item is ignored.
        /// </summary>
        protected override void SetItemFromModel(ReferenceItem item)
        {
            if (item == null)
            {
                return;
            }

            item.Name = this.Name;
            item.Description = this.Description;
            item.AbsoluteLocalPath = this.AbsoluteLocalFilePath;
            item.RelativeLocalPath = this.RelativeLocalFilePath;
            item.OriginalFilePath = this.OriginalFilePath;
            item.ReferenceType = this.DocumentCategory;

            item.Author = this.Author;
            item.PublicationNumber = this.PublicationNumber;
            item.Year = this.Year;
            item.Publisher = this.Publisher;
            item.DocumentSection = this.DocumentSection;
            item.URL = this.Url;
        }

        /// <summary>
        /// Loads every edit field from the item, or sets them all to null when the item is null.
        /// The values go through the setters, so the notifying properties raise PropertyChanged and
        /// the launch commands are re-queried.
        /// </summary>
        protected override void SetModelFromItem(ReferenceItem item)
        {
            this.Name = item == null ? null : item.Name;
            this.Description = item == null ? null : item.Description;
            this.AbsoluteLocalFilePath = item == null ? null : item.AbsoluteLocalPath;
            this.RelativeLocalFilePath = item == null ? null : item.RelativeLocalPath;
            this.OriginalFilePath = item == null ? null : item.OriginalFilePath;
            this.DocumentCategory = item == null ? null : item.ReferenceType;

            this.Author = item == null ? null : item.Author;
            this.PublicationNumber = item == null ? null : item.PublicationNumber;
            this.Year = item == null ? null : item.Year;
            this.Publisher = item == null ? null : item.Publisher;
            this.DocumentSection = item == null ? null : item.DocumentSection;
            this.Url = item == null ? null : item.URL;
        }

        /// <summary>
        /// Opens the category list in a modal window with no Cancel button. Application.Current and
        /// its MainWindow serve as the owner, so this must run inside a running WPF application.
        /// </summary>
        private void EditDocumentCategoriesCommandOnExecute()
        {
            var editWindowViewModel = new EditWindowModel
                                          {
                                              Title = DocumentReferenceResources.DocumentCategoriesEditViewTitle,
                                              View = this.createReferenceTypesListView(),
                                              MinWidth = 600,
                                              MinHeight = 400,
                                              WindowIconUri = "pack://application:,,,/Valrozo.ReqMan.References.Wpf;component/code/images/documentcategoryedit.png", 
                                              ShowCancelButton = false
                                          };

            var editWindow = new EditWindow(editWindowViewModel) { Owner = System.Windows.Application.Current.MainWindow };
            // ShowDialog blocks until the user closes the window; Close runs only after that.
            editWindow.ShowDialog();
            editWindow.Close();
        }

        /// <summary>
        /// The file can be opened only when a path is set and a file currently exists there. A
        /// deleted local copy therefore disables the command the next time it is re-queried.
        /// </summary>
        private bool LaunchFileCommandOnCanExecute()
        {
            if (string.IsNullOrEmpty(this.AbsoluteLocalFilePath))
            {
                return false;
            }

            if (!File.Exists(this.AbsoluteLocalFilePath))
            {
                return false;
            }

            return true;
        }

        private void LaunchFileCommandOnExecute()
        {
            // The check is repeated because Execute can be called directly, and the file may have
            // disappeared since the last re-query.
            if (!this.LaunchFileCommandOnCanExecute())
            {
                return;
            }

            // Passes true for a local file, while LaunchUrlCommandOnExecute passes false for a
            // URL.
            this.referenceUtilities.Launch(this.AbsoluteLocalFilePath, true);
        }

        /// <summary>
        /// Only emptiness is checked; the URL's format is not validated before launching.
        /// </summary>
        private bool LaunchUrlCommandOnCanExecute()
        {
            if (string.IsNullOrEmpty(this.Url))
            {
                return false;
            }

            return true;
        }

        private void LaunchUrlCommandOnExecute()
        {
            if (!this.LaunchUrlCommandOnCanExecute())
            {
                return;
            }

            this.referenceUtilities.Launch(this.Url, false);
        }
        
        /// <summary>
        /// Configures the shared open-file service and shows it, returning the dialog's result
        /// unchanged.
        /// </summary>
        private bool? ShowFileDialogForReferenceSelection()
        {
            // The dialog starts in the user's Personal (documents) folder and allows selecting
            // only one file.
            this.openFileService.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            this.openFileService.MultiSelect = false;
            // Each entry is a "label|pattern" pair, and the first pair, all files, is listed
            // first.
            var filters = new[] { 
                                    string.Format("{0}|*.*", DocumentReferenceResources.AllFiles), 
                                    string.Format("{0}|*.docx;*.doc", DocumentReferenceResources.WordDocuments),
                                    string.Format("{0}|*.xlsx;*.xls", DocumentReferenceResources.ExcelWorksheets), 
                                    string.Format("{0}|*.pptx;*.ppt", DocumentReferenceResources.PowerPointPresentations), 
                                    string.Format("{0}|*.docx;*.xlsx;*.pptx;*.doc;*.xls;*.ppt", DocumentReferenceResources.OfficeFiles), 
                                    string.Format("{0}|*.pdf", DocumentReferenceResources.PDFDocument), 
                                    string.Format("{0}|*txt", DocumentReferenceResources.TextDocuments)
                                };

            // Joining the pairs with | produces the alternating label and pattern sequence the
            // dialog filter expects, for example "L1|*.*|L2|*.docx;*.doc".
            this.openFileService.Filter = string.Join("|", filters);
            return this.openFileService.ShowDialog(null);
        }

        #endregion
    }
}
