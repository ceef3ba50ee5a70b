/*
 * List screen for reference types shown as document categories. SetData fills the grid from the
 * project's IReferenceTypeRepository, and CreateNewItem supplies blank entries that the base list
 * opens in DocumentCategoryEditView.
 */
using System;
using System.Windows;
using Valrozo.ReqMan.Model;
using Valrozo.ReqMan.References.Model;
using Microsoft.Practices.Prism.Events;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Core.Wpf;

namespace Valrozo.ReqMan.References.Wpf
{
    public class DocumentCategoryListViewModel : ListViewModel<ReferenceType>
    {
		public DocumentCategoryListViewModel(IEventAggregator eventAggregator, IUserSession userSession)
			: base(eventAggregator, userSession)
		{
		}
        public static string NamePropertyTitle
        {
            get { return DocumentCategoryResources.NamePropertyTitle; }
        }
		protected override ReferenceType CreateNewItem()
		{
            var result = new ReferenceType();
            // Each new category gets a fresh GUID string as its Id, so items created in the same
            // session never share an identifier.
            result.Id = Guid.NewGuid().ToString();
            return result;
		}
        protected override Type GetEditItemViewType()
        {
            return typeof(DocumentCategoryEditView);
        }
        protected override string GetItemName()
        {
            return DocumentCategoryResources.Category;
        }
        protected override Size GetMinimumSizeOfEditItemWindow()
        {
            // Minimum width 350 and height 125 for the edit window, which holds a single name
            // field.
            return new Size(350, 125);
        }
		protected override void SetData(IProject project)
		{
            var categoryRepository = GetRepository<IReferenceTypeRepository>(project);
            // A project without an IReferenceTypeRepository passes null to SetGridItems instead of
            // throwing.
            SetGridItems(categoryRepository == null ? null : categoryRepository.GetAll());
		}
	}
}
