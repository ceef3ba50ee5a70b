/*
 * Backs a picker that lists a project's existing document references, meaning every reference the
 * repository reports as non-image. It reuses the generic list view model and switches off creating
 * new items. Existing items are edited in DocumentReferenceEditView, and the grid is filled from
 * the project's reference repository each time SetData runs.
 */
using System;
using System.Linq;
using System.Windows;
using Valrozo.ReqMan.Core.Wpf;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;
using Valrozo.ReqMan.References.Model;
using Microsoft.Practices.Prism.Events;

namespace Valrozo.ReqMan.References.Wpf
{
    public class SelectExistingDocumentReferenceViewModel
        : ListViewModel<ReferenceItem>
    {
        public SelectExistingDocumentReferenceViewModel(
            IEventAggregator eventAggregator,
            IUserSession userSession)
            : base(
                eventAggregator, userSession)
        {
        }

        /// <summary>
        /// These static properties hand localized column titles from the resource class to the
        /// view's grid headers.
        /// </summary>
        public static string DescriptionPropertyTitle
        {
            get { return SelectExistingDocumentReferenceResources.DescriptionProperyTitle; }
        }

        public static string FileNamePropertyTitel
        {
            get { return SelectExistingDocumentReferenceResources.FileNamePropertyTitle; }
        }

        public static string NamePropertyTitel
        {
            get { return SelectExistingDocumentReferenceResources.NamePropertyTitle; }
        }

        public static string ReferenceTypePropertyTitle
        {
            get { return SelectExistingDocumentReferenceResources.ReferenceTypePropertyTitle; }
        }

        public static string RequirementFriendlyIdPropertyTitle
        {
            get { return SelectExistingDocumentReferenceResources.RequirementFriendelyIdPropertyTitle; }
        }

        /// <summary>
        /// With creation disabled, the create command cannot run, so CreateNewItem should never be
        /// reached through it.
        /// </summary>
        protected override bool CreateNewCommandOnCanExecute(
            EmptyCommandParameter arg)
        {
            return false;
        }

        protected override ReferenceItem CreateNewItem()
        {
            // This throws on purpose, because the picker only selects existing references and
            // never makes new ones.
            throw new NotSupportedException();
        }


        protected override Type GetEditItemViewType()
        {
            return typeof (DocumentReferenceEditView);
        }

        /// <summary>
        /// This is the edit window's minimum size, 400 wide by 395 high.
        /// </summary>
        protected override Size GetMinimumSizeOfEditItemWindow()
        {
            return new Size(400, 395);
        }

        protected override void SetData(IProject project)

        {
            // The repository is looked up for the project that was passed in, so switching
            // projects reloads the grid from the new one.
            var referenceItemRepository = GetRepository<IReferenceItemRepository>(project);

            // If the repository is missing, the null-conditional call skips both GetNonImage and
            // ToList, and SetGridItems receives null instead of an exception being thrown.
            SetGridItems(referenceItemRepository?.GetNonImage().ToList());
        }
    }
}
