/*
 * Tracks a manually started refresh together with a timeout. StartRefresh sets the refreshing
 * flag, schedules a timer and raises OnRefreshStarted. EndRefresh then runs on the main thread,
 * clears the flag, disposes the timer, records the time when the refresh succeeded and raises
 * OnRefreshed with Completed or Failed. If the timer fires first, it clears the flag itself and
 * reports Timeout, and the shared flag makes a later EndRefresh do nothing.
 */
using System;

namespace SolmeTix
{
    /// <summary>
    /// Represents frame, wich could be refreshed manualy.
    /// </summary>
    public class RefreshableFrame : NotifyPropertyChangedBase
    {
        DateTime _lastRefreshTime;
        public DateTime LastRefreshTime
        {
            get { return _lastRefreshTime; }
            set
            {
                _lastRefreshTime = value;
                FirePropertyChanged(nameof(LastRefreshTime));
            }
        }

        /// <summary>
        /// Starts refreshing manualy
        /// </summary>
        public void StartRefresh()
        {
            // While disabled, a start request changes nothing and raises no event.
            if (!_enabled)
                return;

            _refreshing = true;
            StartTimer();
            OnRefreshStarted?.Invoke();
        }

        /// <summary>
        /// Ends refreshing with result
        /// </summary>
        public void EndRefresh(bool succeeded)
        {
            Dispatcher.RunOnMainThread(() =>
                                       {
                                           // A late end is ignored; for example, if the timeout
                                           // fires at 30000 and EndRefresh(true) arrives
                                           // afterwards, LastRefreshTime keeps its old value and
                                           // no second OnRefreshed is raised.
                                           if (!_refreshing)
                                               return;

                                           _refreshing = false;
                                           DisposeTimer();

                                           // A failed refresh keeps the previous time.
                                           if (succeeded)
                                               LastRefreshTime = DateTime.Now;

                                           OnRefreshed?.Invoke(succeeded
                                                                   ? RefreshResultEnum.Completed
                                                                   : RefreshResultEnum.Failed);
                                       });
        }

        public event Action OnRefreshStarted;
        public event Action<RefreshResultEnum> OnRefreshed;

        ITimer _timer;
        bool _refreshing;
        int _timeout;

        bool _enabled = true;

        public RefreshableFrame()
        {
            // Until the first successful refresh, the time is the moment of construction.
            _lastRefreshTime = DateTime.Now;
            // 30 * 1000 gives 30000, the delay passed to SheduleAction.
            _timeout = 30 * 1000;
        }

        void StartTimer()
        {
            // A timeout of zero or less schedules no timer, so only EndRefresh can end the
            // refresh.
            if (_timeout <= 0)
                return;

            // A refresh started again replaces the running one's timer.
            DisposeTimer();

            _timer = Timer.Main.SheduleAction(() =>
                                              {
                                                  // Ends the refresh in the same way EndRefresh does,
                                                  // but reports Timeout and leaves LastRefreshTime
                                                  // unchanged.
                                                  _refreshing = false;
                                                  DisposeTimer();
                                                  OnRefreshed?.Invoke(RefreshResultEnum.Timeout);
                                              }, _timeout);
        }

        void DisposeTimer()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }
    }
}
