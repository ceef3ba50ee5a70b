/*
 * Passes the image options straight through to the ImagesSettings object it was given. Setting a
 * property writes into that object at once, but nothing is persisted until SaveCommand calls Save
 * on it.
 */
namespace Valrozo.ReqMan.References.Wpf
{
    using System.Diagnostics.Contracts;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Infrastructure.UI;
    using Microsoft.Practices.Prism.Commands;

    /// <summary>
    /// Options page for the images added to a project: whether they are shrunk, and to what size;
    /// the options form saves it through SaveCommand.
    /// </summary>
    public class ImageOptionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the actual values. This view model keeps no copy of its own.
        /// </summary>
        private readonly ImagesSettings imagesSettings;

        public ImageOptionsViewModel(ImagesSettings imagesSettings)
        {
            Contract.Requires(imagesSettings != null, "imagesSettings is null.");

            this.imagesSettings = imagesSettings;
            // Built without a can-execute check, so Save is always offered, even when nothing has
            // changed.
            this.SaveCommand = new DelegateCommand(imagesSettings.Save);
        }

        /// <summary>
        /// The captions are static and come from the resources, so the page's labels follow the
        /// current resource culture.
        /// </summary>
        public static string HeaderInfo
        {
            get { return ImageOptionsResources.ImageOptionsHeader; }
        }

        public static string DoResizeImagesPropertyTitle
        {
            get { return ImageOptionsResources.DoResizeImagesPropertyTitle; }
        }

        public static string MaxImageSizePropertyTitle
        {
            get { return ImageOptionsResources.MaxImageSizePropertyTitle; }
        }

        public bool DoResizeImages
        {
            get { return this.imagesSettings.DoResizeImages; }
            // No change notification is raised here. The binding that sets the value is the one
            // that shows it.
            set { this.imagesSettings.DoResizeImages = value; }
        }

        public int MaxImageSize
        {
            get { return this.imagesSettings.MaxImageSize; }
            // The value is stored as given. No range is checked here.
            set { this.imagesSettings.MaxImageSize = value; }
        }

        public DelegateCommand SaveCommand { get; private set; }
    }
}
