using System;
using System.Threading;

namespace SolmeTix
{
    public static class Timer
    {
        public static class Main
        {
            /// <summary>
            /// Starts an asynchronous timer on main ui thread.
            /// </summary>
            /// <param name="uiThreadCallback">Callback to invoke. Its argument is the current timer instance.</param>
            /// <param name="state">State to pass into callback.</param>
            /// <param name="startTimeout">Time to wait in milliseconds before the first call to callback.</param>
            /// <param name="repeatTimeout">
            /// Time to wait in milliseconds  before subsequent calls to callback.
            /// Supply System.Threading.Timeout.Infinite to disable periodic invokes.
            /// </param>
            public static ITimer Start(Action<ITimer> uiThreadCallback, object state, int startTimeout, int repeatTimeout)
            {
                return Service<ITimerFactory>.GetInstance().CreateAndStartMainTimer(uiThreadCallback, state, startTimeout, repeatTimeout);
            }

            /// <summary>
            /// Shedules a single action. Callback argument will contain state, passed into current method.
            /// </summary>
            public static ITimer SheduleAction<T>(T state, Action<T> callback, int timeout)
            {
                return Start
                (
                    uiThreadCallback: x =>
                            {
                                // Disposing before the callback leaves the one-shot timer disposed
                                // even if the callback throws.
                                x.Dispose();
                                // State travels through the timer as object, so it is cast back to
                                // T here.
                                callback((T)x.State);
                            },
                    state: state,
                    startTimeout: timeout,
                    repeatTimeout: Timeout.Infinite
                );
            }

            /// <summary>
            /// Shedules a single action.
            /// </summary>
            public static ITimer SheduleAction(Action callback, int timeout)
            {
                return Start
                (
                    uiThreadCallback: x =>
                            {
                                // Disposing first leaves the timer disposed even if the callback
                                // throws.
                                x.Dispose();
                                callback();
                            },
                    state: null,
                    startTimeout: timeout,
                    repeatTimeout: Timeout.Infinite
                );
            }

            /// <summary>
            /// Starts a periodic timer on main ui thread.
            /// </summary>
            /// <param name="callback">Callback to invoke. Its arument is current timer instance.</param>
            /// <param name="state">State to pass into callback.</param>
            /// <param name="timeout">Timeout in milliseconds between callback calls.</param>
            public static ITimer Repeat(Action<ITimer> callback, object state, int timeout)
            {
                // The same value is both the first delay and the period: 500 gives calls at 500,
                // 1000, 1500 ms.
                return Start(callback, state, timeout, timeout);
            }

            /// <summary>
            /// Starts a periodic timer on main ui thread.
            /// </summary>
            /// <param name="callback">Callback to invoke. Its arument is current timer instance.</param>
            /// <param name="timeout">Timeout in milliseconds between callback calls.</param>
            public static ITimer Repeat(Action<ITimer> callback, int timeout)
            {
                return Start(callback, null, timeout, timeout);
            }

            /// <summary>
            /// Starts a periodic timer on main ui thread.
            /// </summary>
            /// <param name="callback">Callback to invoke.</param>
            /// <param name="timeout">Timeout in milliseconds between callback calls.</param>
            public static ITimer Repeat(Action callback, int timeout)
            {
                // The timer argument is dropped, so the only way to stop this loop is the returned
                // ITimer.
                return Start(x => callback(), null, timeout, timeout);
            }
        }


        /// <summary>
        /// Same helpers as Main, but timers come from CreateAndStartBackgroundTimer instead of the
        /// main-thread factory method.
        /// </summary>
        public static class Background
        {
            #region Private methods

            /// <summary>
            /// Private, so background callers only get the SheduleAction and Repeat forms.
            /// </summary>
            static ITimer Start(Action<ITimer> callback, object state, int dueTime, int repeat)
            {
                return Service<ITimerFactory>.GetInstance().CreateAndStartBackgroundTimer(callback, state, dueTime, repeat);
            }

            #endregion


            public static ITimer SheduleAction<T>(T state, Action<T> callback, int timeout)
            {
                return Start
                (
                    callback: t =>
                            {
                                // Disposing before the callback leaves the one-shot timer disposed
                                // even if the callback throws.
                                t.Dispose();
                                callback((T)t.State);
                            },
                    state: state,
                    dueTime: timeout,
                    repeat: Timeout.Infinite
                );
            }

            public static ITimer SheduleAction(Action callback, int timeout)
            {
                return Start
                (
                    callback: t =>
                            {
                                t.Dispose();
                                callback();
                            },
                    state: null,
                    dueTime: timeout,
                    repeat: Timeout.Infinite
                );
            }

            public static ITimer Repeat(Action<ITimer> callback, object state, int timeout)
            {
                // The same value is both the first delay and the period between calls.
                return Start(callback, state, timeout, timeout);
            }

            public static ITimer Repeat(Action<ITimer> callback, int timeout)
            {
                return Start(callback, null, timeout, timeout);
            }

            public static ITimer Repeat(Action callback, int timeout)
            {
                // The timer argument is dropped; stop the loop through the returned ITimer.
                return Start(x => callback(), null, timeout, timeout);
            }
        }
    }
}
