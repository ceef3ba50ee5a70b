/*
 * Base model holding a string Id that raises PropertyChanged when the Id changes; subclasses can
 * report their own property changes through NotifyPropertyChanged, which wraps the name in event
 * args for OnPropertyChanged.
 */
using System.ComponentModel;

namespace Valrozo.ReqMan.Model
{
    public class ModelBase : IEntityObject, INotifyPropertyChanged
    {
        private string id;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id
        {
            get
            {
                return id;
            }

            set
            {
                // String equality compares by value, so assigning an equal Id returns early and
                // raises no event.
                if (value == id)
                {
                    return;
                }

                id = value;
                NotifyPropertyChanged("Id");
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                PropertyChanged(this, args);
            }
        }
    }
}
