/*
 * Lets subclasses raise PropertyChanged by name; with no subscribers the call does nothing,
 * because the event is null.
 */
using System.ComponentModel;

namespace SolmeTix
{
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        protected void FirePropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
