/*
 * Declares creation of already started main or background timers, each taking a due time, a
 * period, a state object and a callback that receives the timer itself.
 */
using System;

namespace SolmeTix
{
    public interface ITimerFactory
    {
        ITimer CreateAndStartMainTimer(Action<ITimer> callback, object state, int dueTime, int period);
        ITimer CreateAndStartBackgroundTimer(Action<ITimer> callback, object state, int dueTime, int period);
    }
}
