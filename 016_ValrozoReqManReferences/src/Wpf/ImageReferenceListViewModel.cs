/*
 * Manages a grid of image ReferenceItems taken from a project's reference repository. The grid's
 * filter keeps only image items and, while a requirement mediator is tracked, only those linked to
 * the active requirement. Files picked in the open-file dialog or dropped on the view go through
 * AddFilesToGrid, which keeps existing .png/.jpg/.jpeg files, copies each through
 * ReferenceUtilities and adds a new item carrying the copied paths. SetData must run for a project
 * before items can be created, linked or unlinked, because it assigns the repository-backed
 * delegates. TrackActiveRequirement switches between tracked mode and showing all images; in
 * tracked mode, removing and selecting an existing image only change links to the active
 * requirement.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Valrozo.ReqMan.Core.Wpf;
using Valrozo.ReqMan.Core.Wpf.Views;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;
using Valrozo.ReqMan.References.Model;

namespace Valrozo.ReqMan.References.Wpf
{
    public class ImageReferenceListViewModel : ListViewModel<ReferenceItem>
    {
        /// <summary>
        /// Pack URI of the icon shown on the select-existing-image window opened by
        /// SelectLinkedImageCommandOnExecute.
        /// </summary>
        private const string STR_ImagesIconUri = "pack://application:,,,/Valrozo.ReqMan.References.Wpf;component/code/images/image16.png";
        private readonly Func<SelectExistingImageReferenceView> createSelectExistingImageView;
        private readonly ImagesSettings imagesSettings;
        private readonly IMessageBoxService messageBoxService;
        private readonly IOpenFileService openFileService;
        private readonly ReferenceUtilities referenceUtilities;
        /// <summary>
        /// This delegate and the three below it are assigned in SetData from the project's
        /// repositories and are null when the matching repository is absent; only
        /// isRequirementEditable is null-checked before use.
        /// </summary>
        private Action<ReferenceItem, string> addRequirementReference;
        /// <summary>
        /// Recomputed by UpdateCreateNewCommandStatus on every change of the active requirement.
        /// </summary>
        private bool canAddNewReferenceToActiveRequirement;
        private Func<string, bool, ReferenceItem> createReference;
        private Func<string, bool> isRequirementEditable;
        private Action<ReferenceItem, string> removeRequirementReference;
        /// <summary>
        /// Null means the list is not tracking a requirement; IsTrackingActiveRequirement and
        /// ShowLinkButton are derived from it.
        /// </summary>
        private IRequirementMediator requirementMediator;

        public ImageReferenceListViewModel(
            IEventAggregator eventAggregator, IUserSession userSession,
            IMessageBoxService messageBoxService, Func<SelectExistingImageReferenceView> createSelectExistingImageView,
            IOpenFileService openFileService, ReferenceUtilities referenceUtilities,
            ImagesSettings imagesSettings)
            : base(eventAggregator, userSession)
        {
            Contract.Requires(eventAggregator != null);
            Contract.Requires(userSession != null);
            Contract.Requires(messageBoxService != null);
            Contract.Requires(createSelectExistingImageView != null);
            Contract.Requires(openFileService != null);
            Contract.Requires(referenceUtilities != null);
            Contract.Requires(imagesSettings != null);

            this.referenceUtilities = referenceUtilities;
            this.openFileService = openFileService;
            this.messageBoxService = messageBoxService;
            this.imagesSettings = imagesSettings;
            this.createSelectExistingImageView = createSelectExistingImageView;

            LaunchImageCommand =
                new DelegateCommand(LaunchImageCommandOnExecute, LaunchImageCommandOnCanExecute);
            SelectLinkedImageCommand = new DelegateCommand(SelectLinkedImageCommandOnExecute);
            DropReferenceDocumentCommand =
                new DelegateCommand<IEnumerable<string>>(DropReferenceDocumentCommandOnExecute);
        }

        public static string HeaderInfo
        {
            get { return ImageReferenceResources.HeaderInfoTitle; }
        }

        #region commands

        public static string SelectLinkedImageCommandHint
        {
            get { return ImageReferenceResources.SelectLinkedImageCommandHint; }
        }

        public static string SelectLinkedImageCommandName
        {
            get { return ImageReferenceResources.SelectLinkedImageCommandName; }
        }

        public static string LaunchImageCommandHint
        {
            get { return ImageReferenceResources.LaunchImageCommandHint; }
        }

        public static string LaunchImageCommandName
        {
            get { return ImageReferenceResources.LaunchImageCommandName; }
        }

        public DelegateCommand<IEnumerable<string>> DropReferenceDocumentCommand { get; set; }

        public bool IsTrackingActiveRequirement
        {
            get { return requirementMediator != null; }
        }

        public DelegateCommand LaunchImageCommand { get; private set; }
        public DelegateCommand SelectLinkedImageCommand { get; private set; }

        public bool ShowLinkButton
        {
            get { return IsTrackingActiveRequirement; }
        }

        /// <summary>
        /// Detaches from any previous mediator, clears the filter, then rebuilds it for the new
        /// mode; passing null returns to showing every image.
        /// </summary>
        public void TrackActiveRequirement(IRequirementMediator requirementMediator)
        {
            // Returning early for the same mediator keeps the ActiveRequirementChanged handler
            // from being subscribed twice.
            if (this.requirementMediator == requirementMediator)
                return;

            // Unsubscribing first stops the old mediator from still changing this list's filter.
            if (this.requirementMediator != null)
                this.requirementMediator.ActiveRequirementChanged -= ActiveRequirementChanged;

            ClearFilter();
            this.requirementMediator = requirementMediator;

            if (this.requirementMediator != null)
            {
                // The current active requirement is applied before subscribing, so the grid is
                // correct before the first change event arrives.
                UpdateForActiveRequirement(this.requirementMediator.ActiveRequirementId);

                this.requirementMediator.ActiveRequirementChanged += ActiveRequirementChanged;
            }
            else
                UpdateForActiveRequirement(null);
        }

        protected override void CreateNewCommandOnExecute(EmptyCommandParameter argument)
        {
            // Files are added only when the dialog returns true; false or null adds nothing.
            var result = ShowFileDialogForReferenceSelection();
            if (result.HasValue && result.Value)
                AddFilesToGrid(openFileService.FileNames);
        }

        protected override ReferenceItem CreateNewItem()
        {
            // When tracking, a new item is created for the active requirement's id; otherwise null
            // is passed. createReference is only set after SetData ran with a reference
            // repository.
            var requirementId = IsTrackingActiveRequirement ? requirementMediator.ActiveRequirementId : null;
            return createReference(requirementId, true);
        }

        protected override Type GetEditItemViewType()
        {
            return typeof (ImageReferenceEditView);
        }

        protected override string GetItemName()
        {
            return ImageReferenceResources.Image;
        }

        protected override Size GetMinimumSizeOfEditItemWindow()
        {
            // NOTE hardcoded minimum size.
            return new Size(400, 465);
        }

        protected override void RemoveCurrentItem()
        {
            // In tracked mode the item is only unlinked from the active requirement and stays in
            // the repository; with no active requirement id nothing happens.
            if (IsTrackingActiveRequirement)
            {
                var linkId = requirementMediator.ActiveRequirementId;
                if (string.IsNullOrEmpty(linkId))
                    return;

                removeRequirementReference(FocussedRow, linkId);

                // Refreshing re-runs the filter, so the unlinked item drops out of the active
                // requirement's view.
                GridItems.Refresh();
            }
            else
            {
                // Outside tracked mode, deleting a linked item asks first: an item linked to 3
                // requirements shows the message formatted with 3, and any answer but Yes leaves
                // it in place.
                var linkCount = FocussedRow.RequirementReferences.Count;
                if (linkCount > 0)
                {
                    var result = messageBoxService.ShowYesNo(
                        string.Format(ImageReferenceResources.RemoveReferenceMessage,
                                      linkCount), CustomDialogIcons.Question);
                    if (result != CustomDialogResults.Yes)
                        return;
                }

                base.RemoveCurrentItem();
            }
        }

        protected override void SetData(IProject project)
        {
            // A missing repository leaves the grid items and the matching delegates null instead
            // of failing.
            var repository = GetRepository<IReferenceItemRepository>(project);

            var requirementRepository = GetRepository<IRequirementRepository>(project);
            // A requirement counts as editable when its verdict view port reports CanSetVerdict.
            isRequirementEditable = requirementRepository != null
                                        ? requirementId =>
                                          requirementRepository.GetVerdictViewPort(requirementId).CanSetVerdict
                                        : (Func<string, bool>)null;

            // Grid items are set before the filter is built, because UpdateFilter and ClearFilter
            // do nothing while GridItems is null.
            SetGridItems(repository != null ? repository.GetAll() : null);

            createReference = repository != null ? repository.Create : (Func<string, bool, ReferenceItem>)null;
            addRequirementReference = repository != null
                                          ? repository.AddRequirementReference
                                          : (Action<ReferenceItem, string>)null;
            removeRequirementReference = repository != null
                                             ? repository.RemoveRequirementReference
                                             : (Action<ReferenceItem, string>)null;

            // The filter is rebuilt for the new grid items, scoped to the active requirement only
            // when tracking.
            if (IsTrackingActiveRequirement)
                UpdateForActiveRequirement(requirementMediator.ActiveRequirementId);
            else
                UpdateFilter(null);
        }

        #endregion

        /// <summary>
        /// Compares the lower-cased extension, so "photo.JPG" gives ".jpg" and passes, while a
        /// ".gif" file is rejected.
        /// </summary>
        private static bool FileIsImage(string filePath)
        {
            Contract.Requires(!string.IsNullOrEmpty(filePath));

            var extension = Path.GetExtension(filePath).ToLower();
            return extension == ".png" || extension == ".jpg" || extension == ".jpeg";
        }

        private void ActiveRequirementChanged(object sender, RequirementMediatorEventArgs e)
        {
            UpdateForActiveRequirement(e.ActiveRequirementId);
        }

        private void AddFilesToGrid(IEnumerable<string> paths)
        {
            if (paths == null)
                return;

            // Resize settings are read once and used for the whole batch.
            var maxImageSize = imagesSettings.MaxImageSize;
            var doResizeImages = imagesSettings.DoResizeImages;

            foreach (var path in paths)
            {
                // Empty, missing or non-image paths are skipped silently.
                if (string.IsNullOrEmpty(path) || !File.Exists(path) || !FileIsImage(path))
                    continue;

                CopyLocalResult copyResult;
                // A failed copy shows one error per file and moves on to the next path, so a
                // single bad file does not stop the batch.
                try
                {
                    copyResult = referenceUtilities.CopyImageLocale(path, maxImageSize, doResizeImages);
                }
                catch
                {
                    messageBoxService.ShowError(ImageReferenceResources.CopyImageToLocalFolderErrorMessage);
                    continue;
                }

                // CreateNewItem links the item to the active requirement when tracking, so dropped
                // files appear under the filtered view.
                var newItem = CreateNewItem();
                newItem.OriginalFilePath = path;
                newItem.RelativeLocalPath = copyResult.RelativePath;
                newItem.AbsoluteLocalPath = copyResult.AbsolutePath;
                // The name comes from the copied file, e.g. an absolute path ending in
                // "diagram.png" gives "diagram".
                newItem.Name = Path.GetFileNameWithoutExtension(copyResult.AbsolutePath);

                // Each file is added and committed as its own grid entry before the next one is
                // processed.
                GridItems.AddNewItem(newItem);
                GridItems.CommitNew();
            }

            // A single refresh after the loop re-runs the filter over all added items.
            GridItems.Refresh();
        }

        private void ClearFilter()
        {
            if (GridItems == null)
                return;

            GridItems.Filter = null;
        }

        private void DropReferenceDocumentCommandOnExecute(IEnumerable<string> paths)
        {
            AddFilesToGrid(paths);
        }

        private bool LaunchImageCommandOnCanExecute()
        {
            // Enabled only when the grid exists, has items and has a current item.
            return GridItems != null && GridItems.Count > 0 && GridItems.CurrentItem != null;
        }

        private void LaunchImageCommandOnExecute()
        {
            // A current item that is not a ReferenceItem is ignored.
            var focusedItem = GridItems.CurrentItem as ReferenceItem;
            if (focusedItem == null)
                return;

            referenceUtilities.Launch(focusedItem.GetTarget(), true);
        }

        /// <summary>
        /// Opens the existing-image picker; on OK, the picker's focused row is linked to the active
        /// requirement. Nothing is linked when no row is focused, the list is not tracking, or
        /// there is no active requirement id.
        /// </summary>
        private void SelectLinkedImageCommandOnExecute()
        {
            var view = createSelectExistingImageView.Invoke();
            // The picker uses the list window's minimum size, not the edit-item size from
            // GetMinimumSizeOfEditItemWindow.
            var minSize = GetMinimumSizeOfListWindow();

            var windowModel = new EditWindowModel
                                  {
                                      Title = ImageReferenceResources.SelectExistingImage,
                                      View = view,
                                      MinWidth = minSize.Width,
                                      MinHeight = minSize.Height,
                                      WindowIconUri = STR_ImagesIconUri,
                                      ShowCancelButton = true,
                                      OnOkCallback = () =>
                                                         {
                                                             var referenceItem = (view.DataContext as SelectExistingImageReferenceViewModel).FocussedRow;
                                                             if (referenceItem == null)
                                                                 return;

                                                             var linkId = IsTrackingActiveRequirement
                                                                              ? requirementMediator.ActiveRequirementId
                                                                              : null;
                                                             if (string.IsNullOrEmpty(linkId))
                                                                 return;

                                                             // node is in active requirement context.

                                                             addRequirementReference(referenceItem, linkId);
                                                             // Refreshing lets the newly linked image pass the
                                                             // active-requirement filter and appear.
                                                             GridItems.Refresh();
                                                         },
                                      OnCancelCallback = () => { }
                                  };

            ShowEditWindow(windowModel);
        }

        private Nullable<bool> ShowFileDialogForReferenceSelection()
        {
            // The dialog starts in the user's Pictures folder, allows several files and uses an
            // image filter; its nullable result is handed back to CreateNewCommandOnExecute.
            openFileService.InitialDirectory =
                Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            openFileService.MultiSelect = true;

            openFileService.SetImageFilter(true, true);
            return openFileService.ShowDialog(null);
        }

        private void UpdateCreateNewCommandStatus(string activeRequirementId)
        {
            // Short-circuits so the delegate is never called without an id or repository: with
            // "R1" and CanSetVerdict false the flag is false, and with an empty id it is false
            // without a lookup.
            canAddNewReferenceToActiveRequirement = !string.IsNullOrEmpty(activeRequirementId) && isRequirementEditable != null
                && isRequirementEditable(activeRequirementId);

            // Raised after every recomputation so bound controls re-query CreateNewCommand.
            CreateNewCommand.RaiseCanExecuteChanged();
        }

        private void UpdateFilter(string activeRequirementId)
        {
            if (GridItems == null)
                return;

            // The lambda captures activeRequirementId, but IsTrackingActiveRequirement is read
            // each time an item is tested.
            GridItems.Filter = item =>
                                   {
                                       var actual = item as ReferenceItem;
                                       if (actual == null)
                                           return false;

                                       // only show images
                                       if (!actual.IsImage)
                                           return false;

                                       // show all requirements
                                       if (!IsTrackingActiveRequirement)
                                           return true;

                                       // While tracking without an active requirement, no item
                                       // passes.
                                       if (string.IsNullOrEmpty(activeRequirementId))
                                           return false;

                                       // show only Node's in active requirement.
                                       return
                                           actual.RequirementReferences.Any(x => x.RefId == activeRequirementId);
                                   };
        }

        private void UpdateForActiveRequirement(string activeRequirementId)
        {
            // The filter is rebuilt first, then the create command's status is recomputed for the
            // same id.
            UpdateFilter(activeRequirementId);                        
            UpdateCreateNewCommandStatus(activeRequirementId);
        }
    }
}
