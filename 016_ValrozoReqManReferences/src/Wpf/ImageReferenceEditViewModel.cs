/*
 * Edits one ReferenceItem that points to an image. SetModelFromItem loads the item's fields into
 * this view model, and SelectImageCommand copies a picked file into the project through
 * ReferenceUtilities and sets the three paths. EditImageCommand opens the local copy, and
 * SetItemFromModel writes every field back into an item. The two Set methods are overrides called
 * from EditItemViewModel, and AbsoluteLocalFilePath is the state both commands share.
 */
namespace Valrozo.ReqMan.References.Wpf
{
    using System;
    using System.Diagnostics.Contracts;
    using System.IO;
    using Valrozo.ReqMan.Core.Wpf;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.References.Model;
    using Microsoft.Practices.Prism.Commands;

    /// <summary>
    /// Editor view model for a single image reference: its name, description and the image, which
    /// is copied into the project's Images folder when another one is selected.
    /// </summary>
    public class ImageReferenceEditViewModel : EditItemViewModel<ReferenceItem>
    {
        private readonly ImagesSettings imagesSettings;
        private readonly IMessageBoxService messageBoxService;
        private readonly IOpenFileService openFileService;
        private readonly ReferenceUtilities referenceUtilities;
        /// <summary>
        /// Backing field of AbsoluteLocalFilePath; only the private setter changes it, so the
        /// notification and the command refresh below always run.
        /// </summary>
        private string filePath;
        private string name;

        public ImageReferenceEditViewModel(
            IOpenFileService openFileService,
            IMessageBoxService messageBoxService,
            ReferenceUtilities referenceUtilities,
            ImagesSettings imagesSettings)
        {
            Contract.Requires(openFileService != null, "openFileService is null.");
            Contract.Requires(messageBoxService != null, "messageBoxService is null.");
            Contract.Requires(referenceUtilities != null, "referenceUtilities is null.");
            Contract.Requires(imagesSettings != null, "imagesSettings is null.");
            this.openFileService = openFileService;
            this.messageBoxService = messageBoxService;
            this.referenceUtilities = referenceUtilities;
            this.imagesSettings = imagesSettings;
            // SelectImageCommand has no can-execute, so it is always enabled; EditImageCommand is
            // enabled only while the local file exists.
            this.SelectImageCommand = new DelegateCommand(this.SelectImageCommandOnExecute);
            this.EditImageCommand = new DelegateCommand(this.EditImageCommandOnExecute, this.EditImageCommandOnCanExecute);
        }

        /// <summary>
        /// Static resource texts so the view can bind its labels and button captions to them.
        /// </summary>
        public static string DescriptionPropertyNullText
        {
            get { return ImageReferenceResources.DescriptionPropertyNullText; }
        }

        public static string DescriptionPropertyTitle
        {
            get { return ImageReferenceResources.DescriptionPropertyTitle; }
        }

        public static string EditImageButtonText
        {
            get { return ImageReferenceResources.EditImageButtonText; }
        }

        public static string FilenamePropertyTitle
        {
            get { return ImageReferenceResources.FilenamePropertyTitle; }
        }

        public static string NamePropertyNullText
        {
            get { return ImageReferenceResources.NamePropertyNullText; }
        }

        public static string NamePropertyTitle
        {
            get { return ImageReferenceResources.NamePropertyTitle; }
        }

        public static string SelectImageButtonText
        {
            get { return ImageReferenceResources.SelectImageButtonText; }
        }

        public string AbsoluteLocalFilePath
        {
            get
            {
                return this.filePath;
            }

            private set
            {
                // Setting the same path again raises no notification and does not requery the
                // command.
                if (this.filePath == value)
                {
                    return;
                }

                this.filePath = value;
                this.NotifyPropertyChanged("AbsoluteLocalFilePath");
                // The edit command's can-execute depends on this path, and a DelegateCommand only
                // re-asks after this call, so without it the button would keep its old state.
                this.EditImageCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A plain auto property without change notification, unlike Name.
        /// </summary>
        public string Description { get; set; }

        public DelegateCommand EditImageCommand { get; private set; }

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

        public DelegateCommand SelectImageCommand { get; private set; }

        /// <summary>
        /// Not bound to the view; kept only so it survives the round trip from item to item.
        /// </summary>
        private string OriginalFilePath { get; set; }

        private string RelativeLocalFilePath { get; set; }

        /// <summary>
        /// Copies this view model's values into the item; a null item is ignored.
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
        }

        /// <summary>
        /// A null item clears every field, which also disables the edit command through the path
        /// setter.
        /// </summary>
        protected override void SetModelFromItem(ReferenceItem item)
        {
            this.Name = item == null ? null : item.Name;
            this.Description = item == null ? null : item.Description;
            this.AbsoluteLocalFilePath = item == null ? null : item.AbsoluteLocalPath;
            this.RelativeLocalFilePath = item == null ? null : item.RelativeLocalPath;
            this.OriginalFilePath = item == null ? null : item.OriginalFilePath;
        }

        private bool EditImageCommandOnCanExecute()
        {
            return !string.IsNullOrEmpty(this.AbsoluteLocalFilePath) && File.Exists(this.AbsoluteLocalFilePath);
        }

        private void EditImageCommandOnExecute()
        {
            // Checked again at execution, because the file may have gone since the button state
            // was last computed.
            if (!this.EditImageCommandOnCanExecute())
            {
                return;
            }

            this.referenceUtilities.Launch(this.AbsoluteLocalFilePath, true);
        }

        /// <summary>
        /// The chosen image is copied into the project, shrunk as the image options say, like an
        /// image added to the list.
        /// </summary>
        private void SelectImageCommandOnExecute()
        {
            // Each selection starts in the user's Pictures folder and allows one file only.
            this.openFileService.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            this.openFileService.MultiSelect = false;
            this.openFileService.SetImageFilter(true, true);
            // ShowDialog returns bool?, so both false and null count as cancel; a name pointing to
            // no existing file is also ignored.
            if (this.openFileService.ShowDialog(null) != true || !File.Exists(this.openFileService.FileName))
            {
                return;
            }

            CopyLocalResult copyLocalResult;
            // Any exception from the copy is shown as one error message, and all fields keep their
            // previous values.
            try
            {
                copyLocalResult = this.referenceUtilities.CopyImageLocale(
                    this.openFileService.FileName, this.imagesSettings.MaxImageSize, this.imagesSettings.DoResizeImages);
            }
            catch
            {
                this.messageBoxService.ShowError(ImageReferenceResources.CopyImageToLocalFolderErrorMessage);
                return;
            }

            // The original and relative paths are set before the absolute one, so they are already
            // current when its setter notifies and requeries the command.
            this.OriginalFilePath = this.openFileService.FileName;
            this.RelativeLocalFilePath = copyLocalResult.RelativePath;
            this.AbsoluteLocalFilePath = copyLocalResult.AbsolutePath;
            // Only an empty name is filled, so a name typed by the user is kept. It comes from the
            // copied file: a copy at Images\photo.png gives "photo".
            if (string.IsNullOrEmpty(this.Name))
            {
                this.Name = Path.GetFileNameWithoutExtension(this.AbsoluteLocalFilePath);
            }
        }
    }
}
