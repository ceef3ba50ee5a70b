// Stands in for the vhCalendar WPF calendar control, on WPF's own Calendar: one selected date,
// raised to listeners as SelectedDateChanged.
using System;
using System.Windows.Controls;

namespace vhCalendar
{
    public delegate void SelectedDateChangedEventHandler(object sender, SelectedDateChangedEventArgs e);

    public class SelectedDateChangedEventArgs : EventArgs
    {
        public SelectedDateChangedEventArgs(DateTime? oldDate, DateTime? newDate)
        {
            OldDate = oldDate;
            NewDate = newDate;
        }

        public DateTime? OldDate { get; private set; }
        public DateTime? NewDate { get; private set; }
    }

    public class Calendar : System.Windows.Controls.Calendar
    {
        public event SelectedDateChangedEventHandler SelectedDateChanged;

        /// <summary>
        /// Clears the selection; with notify false the change is not raised to listeners.
        /// </summary>
        public void ClearSelectedDates(bool notify)
        {
            SelectedDateChangedEventHandler handler = SelectedDateChanged;
            if (!notify)
                SelectedDateChanged = null;
            SelectedDates.Clear();
            SelectedDateChanged = handler;
        }

        /// <summary>
        /// Shows the month of the selected date.
        /// </summary>
        public void UpdateCalendar()
        {
            DisplayDate = SelectedDate ?? DateTime.Today;
        }

        protected override void OnSelectedDatesChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDatesChanged(e);
            DateTime? oldDate = e.RemovedItems.Count > 0 ? (DateTime?)e.RemovedItems[0] : null;
            SelectedDateChanged?.Invoke(this, new SelectedDateChangedEventArgs(oldDate, SelectedDate));
        }
    }
}
