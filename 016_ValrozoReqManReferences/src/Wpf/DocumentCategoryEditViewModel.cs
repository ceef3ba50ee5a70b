/*
 * Edit model for a single reference type with one editable Name. SetModelFromItem loads the item's
 * name, or null when there is no item, and SetItemFromModel writes it back to a non-null item.
 */
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Core.Wpf;
using Valrozo.ReqMan.References.Model;

namespace Valrozo.ReqMan.References.Wpf
{
    public class DocumentCategoryEditViewModel : EditItemViewModel<ReferenceType>
    {
        public static string NamePropertyTitle
        {
            get { return DocumentCategoryResources.NamePropertyTitle; }
        }
        public string Name { get; set; }
        /// <summary>
        /// Writes the edited Name onto the item and ignores a null item. The method names read
        /// opposite to the direction of the copy.
        /// </summary>
        protected override void SetItemFromModel(ReferenceType item)
        {
            if (item == null)
            {
                return;
            }

            item.Name = Name;
        }
        protected override void SetModelFromItem(ReferenceType item)
        {
            Name = (item == null ? null : item.Name);
        }
    }
}
