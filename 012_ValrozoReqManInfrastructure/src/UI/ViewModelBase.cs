namespace Valrozo.ReqMan.Infrastructure.UI
{
    using System.ComponentModel;

    /// <summary>
    /// Base of the view models: tells bound views that a property changed.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells the views that every property may have changed.
        /// </summary>
        protected void NotifyPropertyChanged()
        {
            NotifyPropertyChanged(null);
        }

        /// <summary>
        /// A null or empty name tells the views that every property may have changed.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
