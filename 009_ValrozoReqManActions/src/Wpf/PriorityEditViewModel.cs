/*
 * An edit view model for a single priority that copies Description and Value between a Priority
 * and its own properties. SetModelFromItem loads these properties from the item, and
 * SetItemFromModel writes them back into the item.
 */
using Microsoft.Practices.Prism.Events;
using Valrozo.ReqMan.Actions.Model;
using Valrozo.ReqMan.Infrastructure.UI;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Actions.Wpf
{
    public class PriorityEditViewModel : Valrozo.ReqMan.Core.Wpf.EditItemViewModel<Priority>
    {
        public static string DescriptionPropertyTitle
        {
            get
            {
                return PriorityResource.Description;
            }
        }

        public static string ValuePropertyTitle
        {
            get
            {
                return PriorityResource.Value;
            }
        }

        public string Description
        {
            get;
            set;
        }

        public int Value
        {
            get;
            set;
        }

        protected override void SetItemFromModel(Priority item)
        {
            if (item == null)
            {
                // A null item is left alone, so nothing is written.
                return;
            }
            item.Description = this.Description;
            item.Value = this.Value;
        }

        protected override void SetModelFromItem(Priority item)
        {
            this.Description = (item != null) ? item.Description : null;
            // A null item resets the fields to null and 0.
            this.Value = ((item != null) ? item.Value : 0);
        }
    }
}
