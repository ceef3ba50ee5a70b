/*
 * Adds a sort direction to WPF property grouping. Setting the same value is ignored, and a real
 * change raises PropertyChanged for SortDirection so bound consumers can react.
 */
using System.ComponentModel;
using System.Windows.Data;


namespace Valrozo.ReqMan.Core.Wpf
{
    public class SortPropertyGroupDescription : PropertyGroupDescription
    {
        private ListSortDirection sortDirection;

        public ListSortDirection SortDirection
        {
            get
            {
                return sortDirection;
            }

            set
            {
                if (this.sortDirection == value)
                {
                    return;
                }

                this.sortDirection = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SortDirection"));
            }
        }
    }
}
