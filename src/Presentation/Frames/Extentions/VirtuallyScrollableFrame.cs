/*
 * Exposes an Enabled flag that raises a change notification only when its value actually changes,
 * and a RequestNextPage method that raises NextPageRequested for its subscribers.
 */
using System;

namespace SolmeTix
{
    /// <summary>
    /// Represents frame, wich could be scrolled virtualy.
    /// </summary>
    public class VirtuallyScrollableFrame : NotifyPropertyChangedBase
    {
        bool _enabled;
        public event Action NextPageRequested;

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // Setting the current value again raises no notification.
                if (_enabled == value)
                    return;

                _enabled = value;
                FirePropertyChanged(nameof(Enabled));
            }
        }

        public void RequestNextPage()
        {
            NextPageRequested?.Invoke();
        }

        public event Action<bool> NextPageLoaded;
    }
}
