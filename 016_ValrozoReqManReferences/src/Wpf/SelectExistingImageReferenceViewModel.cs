/*
 * Backs a picker that lists a project's image references, built the same way as the document
 * picker. Creating new items is disabled, editing uses ImageReferenceEditView, and SetData loads
 * only images from the reference repository.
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
    public class SelectExistingImageReferenceViewModel
        : ListViewModel<ReferenceItem>
    {
        public SelectExistingImageReferenceViewModel(
            IEventAggregator eventAggregator,
            IUserSession userSession)
            : base(eventAggregator, userSession)
        {
        }

        /// <summary>
        /// Returning false keeps the throwing CreateNewItem from being called through the command.
        /// </summary>
        protected override bool CreateNewCommandOnCanExecute(
            EmptyCommandParameter arg)
        {
            return false;
        }

        protected override ReferenceItem CreateNewItem()
        {
            throw new NotSupportedException();
        }

        protected override Type GetEditItemViewType()
        {
            return typeof (ImageReferenceEditView);
        }

        protected override Size GetMinimumSizeOfEditItemWindow()
        {
            // The edit window's minimum is 400 by 465, taller than the document editor's.
            return new Size(400, 465);
        }

        protected override void SetData(IProject project)
        {
            var referenceItemRepository = GetRepository<IReferenceItemRepository>(project);

            // A missing repository passes null to SetGridItems rather than throwing.
            SetGridItems(referenceItemRepository?.GetImages().ToList());
        }
    }
}
