/*
 * Backs the document reference list: a grid of non-image ReferenceItem entries that, while a
 * requirement mediator is tracked, shows only references linked to the active requirement. SetData
 * turns repository operations from the project into delegates. TrackActiveRequirement and the
 * mediator's change event both go through UpdateForActiveRequirement, which replaces the grid
 * filter and recomputes whether new items may be created. Dropped files are copied locally and
 * added as items, and removal either unlinks an item from the active requirement or deletes it
 * after confirmation. Other commands open the category manager, link an existing document, or
 * launch the focused document's target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Windows;
using Valrozo.ReqMan.Core.Wpf;
using Valrozo.ReqMan.Core.Wpf.Views;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;
using Valrozo.ReqMan.References.Model;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

namespace Valrozo.ReqMan.References.Wpf
{
    public class DocumentReferenceListViewModel : ListViewModel<ReferenceItem>
    {
        public DocumentReferenceListViewModel(
            IEventAggregator eventAggregator,
            IUserSession userSession,
            IMessageBoxService messageBoxService,
            Func<DocumentCategoryListView> createDocumentCategoryListView,
            Func<SelectExistingDocumentReferenceView> createSelectExistingDocumentReferenceListView,
            ReferenceUtilities referenceUtilities)
            : base(eventAggregator, userSession)
        {
            Contract.Requires(eventAggregator != null, "eventAggregator is null.");
            Contract.Requires(userSession != null, "userSession is null.");
            Contract.Requires(messageBoxService != null, "messageBoxService is null.");
            Contract.Requires(createDocumentCategoryListView != null, "createDocumentCategoryListView is null.");
            Contract.Requires(createSelectExistingDocumentReferenceListView != null, "createSelectExistingDocumentReferenceListView is null.");
            Contract.Requires(referenceUtilities != null, "referenceUtilities is null.");

            this.messageBoxService = messageBoxService;
            this.referenceUtilities = referenceUtilities;
            this.createDocumentCategoryListView = createDocumentCategoryListView;
            this.createSelectExistingDocumentReferenceListView = createSelectExistingDocumentReferenceListView;

            // Only LaunchDocumentCommand has a CanExecute check; it is re-evaluated whenever the
            // focused row changes. DropDocumentCommand receives the dropped file paths.
            ManageDocumentCategoriesCommand = new DelegateCommand(ManageDocumentCategoriesCommandOnExecute);
            LaunchDocumentCommand = new DelegateCommand(LaunchDocumentCommandOnExecute, LaunchDocumentCommandOnCanExecute);
            SelectLinkedDocumentCommand = new DelegateCommand(SelectLinkedDocumentCommandOnExecute);
            DropDocumentCommand = new DelegateCommand<IEnumerable<string>>(DropDocumentCommandOnExecute);
        }
        public static string DescriptionPropertyTitle
        {
            get { return DocumentReferenceResources.DescriptionPropertyTitle; }
        }
        public static string DocumentCategoryPropertyTitle
        {
            get { return DocumentReferenceResources.DocumentCategoryPropertyTitle; }
        }
        public static string FileNamePropertyTitel
        {
            get { return DocumentReferenceResources.FilePropertyTitle; }
        }
        public static string HeaderInfo
        {
            get { return DocumentReferenceResources.HeaderInfo; }
        }
        public static string LaunchDocumentCommandHint
        {
            get { return DocumentReferenceResources.LaunchDocumentCommandHint; }
        }
        public static string LaunchDocumentCommandName
        {
            get { return DocumentReferenceResources.LaunchDocumentCommandName; }
        }
        public static string ManageDocumentCategoriesCommandHint
        {
            get { return DocumentReferenceResources.ManageDocumentCategoriesCommandHint; }
        }
        public static string ManageDocumentCategoriesCommandName
        {
            get { return DocumentReferenceResources.ManageDocumentCategoriesCommandName; }
        }
        public static string NamePropertyTitel
        {
            get { return DocumentReferenceResources.NamePropertyTitle; }
        }
        public static string PrintPreviewCommandHint
        {
            get { return DocumentReferenceResources.PrintReferenceListCommandHint; }
        }
        public static string PrintPreviewCommandName
        {
            get { return DocumentReferenceResources.PrintPreviewCommandName; }
        }
        public static string RequirementFriendlyIdPropertyTitle
        {
            get { return DocumentReferenceResources.RequirementFriendlyIdPropertyTitle; }
        }
        public static string SelectLinkedDocumentCommandHint
        {
            get { return DocumentReferenceResources.SelectLinkedDocumentCommandHint; }
        }
        public static string SelectLinkedDocumentCommandName
        {
            get { return DocumentReferenceResources.SelectLinkedDocumentCommandName; }
        }
        public DelegateCommand<IEnumerable<string>> DropDocumentCommand { get; private set; }
        /// <summary>
        /// A non-null mediator is the single marker for tracking mode, which changes filtering,
        /// removal, item creation and linking.
        /// </summary>
        public bool IsTrackingActiveRequirement
        {
            get { return requirementMediator != null; }
        }
        public DelegateCommand LaunchDocumentCommand { get; private set; }
        public DelegateCommand ManageDocumentCategoriesCommand { get; private set; }
        public DelegateCommand<EmptyCommandParameter> ManagePersonsCommand { get; private set; }
        public DelegateCommand SelectLinkedDocumentCommand { get; private set; }
        /// <summary>
        /// The link button appears only in tracking mode, because linking needs an active
        /// requirement.
        /// </summary>
        public bool ShowLinkButton
        {
            get { return IsTrackingActiveRequirement; }
        }
        /// <summary>
        /// Passing the mediator already tracked does nothing. Passing null stops tracking, resets
        /// the filter to hide only image references and makes creating new items always allowed again.
        /// </summary>
        public void TrackActiveRequirement(IRequirementMediator requirementMediator)
        {
            // Reference comparison, so passing the same mediator again neither unsubscribes nor
            // subscribes a second handler.
            if (this.requirementMediator == requirementMediator)
            {
                return;
            }
            if (this.requirementMediator != null)
            {
                // Detaching the old handler keeps a replaced mediator from refiltering this list
                // later.
                this.requirementMediator.ActiveRequirementChanged -= ActiveRequirementChanged;
            }

            // Clearing the filter before the new mediator is stored drops the old requirement's
            // filter until a new filter is set below.
            ClearFilter();

            this.requirementMediator = requirementMediator;
            if (this.requirementMediator != null)
            {
                // The grid and the create state are brought in line with the current requirement
                // before subscribing, so they are correct even if no change event ever fires.
                UpdateForActiveRequirement(this.requirementMediator.ActiveRequirementId);
                this.requirementMediator.ActiveRequirementChanged += ActiveRequirementChanged;
            }
            else
            {
                UpdateFilter(null);
                // With tracking off, CreateNewCommandOnCanExecute returns true, and the command is
                // told to re-query that.
                CreateNewCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// In tracking mode, creation follows the flag last set by UpdateCreateNewCommandStatus.
        /// Outside tracking it is always allowed.
        /// </summary>
        protected override bool CreateNewCommandOnCanExecute(EmptyCommandParameter arg)
        {
            if (!IsTrackingActiveRequirement)
                return true;
            return canAddNewReferenceToActiveRequirement;
        }
        protected override ReferenceItem CreateNewItem()
        {
            // In tracking mode the new reference is created for the active requirement's id;
            // otherwise it is created with a null id. It uses the repository delegate set in
            // SetData.
            var activeRequirementId = IsTrackingActiveRequirement
                ? requirementMediator.ActiveRequirementId : null;
            return createReference(activeRequirementId, false);
        }
        protected override Type GetEditItemViewType()
        {
            return typeof(DocumentReferenceEditView);
        }
        protected override string GetItemName()
        {
            return DocumentReferenceResources.Document;
        }
        protected override Size GetMinimumSizeOfEditItemWindow()
        {
            return new Size(400, 395);
        }
        protected override void OnFocusedRowChanged()
        {
            base.OnFocusedRowChanged();
            // LaunchDocumentCommand is assigned only at the end of this class's constructor, so an
            // earlier call finds it null.
            if (LaunchDocumentCommand != null)
            {
                // Launch enablement depends on the current item's target, so it must be re-queried
                // after each focus change.
                LaunchDocumentCommand.RaiseCanExecuteChanged();
            }
        }
        protected override void RemoveCurrentItem()
        {
            // In tracking mode the item is only unlinked from the active requirement and is not
            // deleted. The refresh re-runs the filter, which then hides the unlinked item.
            if (IsTrackingActiveRequirement)
            {
                string activeRequirementId = requirementMediator.ActiveRequirementId;
                // With no active requirement there is nothing to unlink, so the call does nothing.
                if (string.IsNullOrEmpty(activeRequirementId))
                {
                    return;
                }
                removeRequirementReference(FocussedRow, activeRequirementId);
                GridItems.Refresh();
            }
            else
            {
                // Outside tracking the whole item is deleted. If it is linked to any requirements,
                // for example 3, the user is first asked with that count formatted into the
                // message, and anything but Yes cancels.
                int count = FocussedRow.RequirementReferences.Count;
                if (count > 0)
                {
                    CustomDialogResults result = messageBoxService.ShowYesNo(
                        string.Format(DocumentReferenceResources.RemoveDocumentMessage, count),
                        CustomDialogIcons.Question);
                    if (result != CustomDialogResults.Yes)
                    {
                        return;
                    }
                }
                base.RemoveCurrentItem();
            }
        }
        protected override void SetData(IProject project)
        {
            // Each repository may be missing from the project. In that case the matching delegates
            // are set to null rather than left pointing at a previous project's repository.
            var referenceItemRepository = GetRepository<IReferenceItemRepository>(project);
            var requirementRepository = GetRepository<IRequirementRepository>(project);
            SetGridItems(referenceItemRepository == null ? null : referenceItemRepository.GetAll());
            createReference = referenceItemRepository == null ? (Func<string, bool, ReferenceItem>)null : referenceItemRepository.Create;
            addRequirementReference = referenceItemRepository == null ? (Action<ReferenceItem, string>)null : referenceItemRepository.AddRequirementReference;
            removeRequirementReference = referenceItemRepository == null ? (Action<ReferenceItem, string>)null : referenceItemRepository.RemoveRequirementReference;
            // A requirement counts as editable when its verdict view port allows setting a
            // verdict. This decides whether new references may be added to it.
            isRequirementEditable = requirementRepository == null ? (Func<string, bool>)null : delegate(string requirementId) { return requirementRepository.GetVerdictViewPort(requirementId).CanSetVerdict; };
            // The filter is rebuilt after the grid items are replaced, because UpdateFilter only
            // acts on the current GridItems.
            if (IsTrackingActiveRequirement)
            {
                UpdateForActiveRequirement(requirementMediator.ActiveRequirementId);
            }
            else
            {
                UpdateFilter(null);
            }
        }
        /// <summary>
        /// Pack URIs of the window icons for the category manager and for the existing-document
        /// picker.
        /// </summary>
        const string STR_DocumentCategoryIconUri = @"pack://application:,,,/Valrozo.ReqMan.References.Wpf;component/code/images/documentcategoryedit.png";
        const string STR_SelectExistingDocumentIconUri = @"pack://application:,,,/Valrozo.ReqMan.References.Wpf;component/code/images/document16.png";
        readonly Func<DocumentCategoryListView> createDocumentCategoryListView;
        readonly Func<SelectExistingDocumentReferenceView> createSelectExistingDocumentReferenceListView;
        readonly IMessageBoxService messageBoxService;
        readonly ReferenceUtilities referenceUtilities;
        Action<ReferenceItem, string> addRequirementReference;
        /// <summary>
        /// Cached result for the active requirement. It is read only while tracking and is
        /// recomputed on each requirement change.
        /// </summary>
        bool canAddNewReferenceToActiveRequirement;
        protected Func<string, bool, ReferenceItem> createReference;
        Func<string, bool> isRequirementEditable;
        Action<ReferenceItem, string> removeRequirementReference;
        IRequirementMediator requirementMediator;
        /// <summary>
        /// Fires when the mediator's active requirement changes and refilters the grid for the new
        /// id.
        /// </summary>
        void ActiveRequirementChanged(object sender, RequirementMediatorEventArgs e)
        {
            UpdateForActiveRequirement(e.ActiveRequirementId);
        }
        void AddFilesToGrid(IEnumerable<string> paths)
        {
            if (paths == null)
                return;
            foreach (var path in paths)
            {
                // Empty entries and paths that are not existing files are skipped without a
                // message.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    CopyLocalResult copyLocalResult;
                    try
                    {
                        // The file is copied into local storage first. If the copy throws, an
                        // error is shown and the loop moves on to the next path, so one bad file
                        // does not stop the rest.
                        copyLocalResult = referenceUtilities.CopyDocumentLocale(path);
                    }
                    catch
                    {
                        messageBoxService.ShowError(DocumentReferenceResources.CopyDocumentToLocalFolderErrorMessage);
                        continue;
                    }
                    // The new item is created through CreateNewItem, so in tracking mode it is
                    // already linked to the active requirement and passes the filter.
                    var referenceItem = CreateNewItem();

                    referenceItem.OriginalFilePath = path;
                    referenceItem.RelativeLocalPath = copyLocalResult.RelativePath;
                    referenceItem.AbsoluteLocalPath = copyLocalResult.AbsolutePath;
                    // The display name comes from the copied file's name without its extension.
                    // For example, an absolute local path ending in Spec.pdf gives Spec.
                    referenceItem.Name = Path.GetFileNameWithoutExtension(copyLocalResult.AbsolutePath);
                    GridItems.AddNewItem(referenceItem);
                    // CommitNew finishes the pending add started by AddNewItem before the view is
                    // refreshed; each file is added and committed on its own.
                    GridItems.CommitNew();
                    GridItems.Refresh();
                }
            }
            // A final refresh also runs when every path was skipped.
            GridItems.Refresh();
        }
        void ClearFilter()
        {
            if (GridItems == null)
            {
                return;
            }
            // A null filter shows every item, including images, until UpdateFilter installs a new
            // one.
            GridItems.Filter = null;
        }
        void DropDocumentCommandOnExecute(IEnumerable<string> paths)
        {
            AddFilesToGrid(paths);
        }
        bool LaunchDocumentCommandOnCanExecute()
        {
            // Enabled only when the grid has items and its current item is a ReferenceItem with a
            // non-empty target. For example, a focused item whose GetTarget returns an empty
            // string disables the command.
            bool enable = GridItems != null && GridItems.Count > 0;
            if (enable)
            {
                var referenceItem = GridItems.CurrentItem as ReferenceItem;
                if (referenceItem != null)
                {
                    return !string.IsNullOrEmpty(referenceItem.GetTarget());
                }
            }
            return false;
        }
        void LaunchDocumentCommandOnExecute()
        {
            // The check is repeated here because Execute can be called directly without a
            // CanExecute query.
            bool enable = LaunchDocumentCommandOnCanExecute();
            if (enable)
            {
                var referenceItem = GridItems.CurrentItem as ReferenceItem;
                if (referenceItem == null)
                {
                    return;
                }
                referenceUtilities.Launch(referenceItem.GetTarget(), false);
            }
        }
        void ManageDocumentCategoriesCommandOnExecute()
        {
            // The category manager reuses the base list window's minimum size and offers no cancel
            // button, so categories are managed in place.
            var minimumSize = GetMinimumSizeOfListWindow();
            var model = new EditWindowModel
            {
                Title = DocumentReferenceResources.DocumentCategoriesEditViewTitle,
                View = createDocumentCategoryListView(),
                MinWidth = minimumSize.Width,
                MinHeight = minimumSize.Height,
                WindowIconUri = STR_DocumentCategoryIconUri,
                ShowCancelButton = false,
            };
            ShowEditWindow(model);
        }
        void SelectLinkedDocumentCommandOnExecute()
        {
            // The view is created before the window model so the OK callback can read the
            // selection from this same view's DataContext.
            var view = createSelectExistingDocumentReferenceListView();
            var minimumSize = GetMinimumSizeOfListWindow();
            var model = new EditWindowModel
            {
                Title = DocumentReferenceResources.SelectLinkedDocumentViewTitle,
                View = view,
                MinWidth = minimumSize.Width,
                MinHeight = minimumSize.Height,
                WindowIconUri = STR_SelectExistingDocumentIconUri,
                ShowCancelButton = true,
                OnOkCallback = delegate
                {
                    // Linking needs both a selected reference and an active requirement in
                    // tracking mode; if either is missing, OK closes without a change.
                    var referenceItem = (view.DataContext as SelectExistingDocumentReferenceViewModel).FocussedRow;
                    if (referenceItem == null)
                        return;

                    string activeRequirementId = IsTrackingActiveRequirement
                            ? requirementMediator.ActiveRequirementId
                            : null;
                    if (string.IsNullOrEmpty(activeRequirementId))
                        return;

                    addRequirementReference(referenceItem, activeRequirementId);
                    // The refresh lets the filter show the newly linked reference.
                    GridItems.Refresh();
                },
                OnCancelCallback = delegate { }
            };
            ShowEditWindow(model);
        }
        void UpdateCreateNewCommandStatus(string activeRequirementId)
        {
            // The && binds tighter than ?:, so the delegate is called only for a non-empty id when
            // it exists. An empty id or a missing requirement repository gives false.
            canAddNewReferenceToActiveRequirement = !string.IsNullOrEmpty(activeRequirementId)
                && isRequirementEditable != null
                    ? isRequirementEditable(activeRequirementId)
                    : false;
            CreateNewCommand.RaiseCanExecuteChanged();
        }
        void UpdateFilter(string activeRequirementId)
        {
            if (GridItems == null)
            {
                return;
            }
            // The closure captures activeRequirementId, but it checks IsTrackingActiveRequirement
            // each time it runs. Non-ReferenceItems and images are always hidden. When not
            // tracking, every other item shows. When tracking with an empty id, nothing shows.
            // Otherwise an item shows only if one of its RequirementReferences has a RefId equal
            // to the id.
            GridItems.Filter = delegate(object item)
                {
                    var referenceDocument = item as ReferenceItem;
                    if (referenceDocument == null)
                    {
                        return false;
                    }
                    if (referenceDocument.IsImage)
                    {
                        return false;
                    }
                    if (!IsTrackingActiveRequirement)
                    {
                        return true;
                    }
                    if (string.IsNullOrEmpty(activeRequirementId))
                    {
                        return false;
                    }
                    return referenceDocument.RequirementReferences.Any(x => x.RefId == activeRequirementId);
                };
        }
        void UpdateForActiveRequirement(string activeRequirementId)
        {
            // The filter is set first, then the create command state; both use the same id.
            UpdateFilter(activeRequirementId);
            UpdateCreateNewCommandStatus(activeRequirementId);
        }
    }
}
