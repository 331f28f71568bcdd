using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SolmeTix
{
    /// <summary>
    /// What became of a task fault whose handler a helper of TaskDispatchingExtentionMethods sent
    /// to the main thread. The fault counts as handled once such a handler has returned; from then
    /// on the tasks tracked as carrying it onward are observed, so
    /// TaskScheduler.UnobservedTaskException does not report a fault the app has handled. A
    /// handler that throws leaves the fault unhandled.
    /// </summary>
    internal sealed class HandledTaskFault
    {
        readonly List<Task> _carriers = new List<Task>();
        List<HandledTaskFault> _forwards;
        bool _handled;

        /// <summary>
        /// Queues the handler on the main thread; its outcome is handled once it returns.
        /// </summary>
        internal static HandledTaskFault Dispatch(Action handler)
        {
            var outcome = new HandledTaskFault();
            Dispatcher.RunOnMainThread(() =>
            {
                handler();
                outcome.SetHandled();
            });
            return outcome;
        }

        /// <summary>
        /// The outcome that the next link inherits for the fault (and its cause, where the handler
        /// got one): handled as soon as this link's handler or an earlier one has handled it.
        /// </summary>
        internal static HandledTaskFault ForwardOutcome(AggregateException fault, Exception cause, HandledTaskFault handled, HandledTaskFault inherited)
        {
            var forwarded = new HandledTaskFault();
            handled.ForwardTo(forwarded);
            inherited?.ForwardTo(forwarded);
            return forwarded;
        }

        /// <summary>
        /// The task carries the fault onward: it is observed once the fault is handled.
        /// </summary>
        internal void Track(Task task)
        {
            lock (this)
            {
                if (!_handled)
                    _carriers.Add(task);
            }
        }

        /// <summary>
        /// A later link took the task over, so it is no longer tracked here.
        /// </summary>
        internal void Release(Task task)
        {
            lock (this)
                _carriers.Remove(task);
        }

        internal void ObserveIfHandled(Task task)
        {
            if (_handled)
                _ = task.Exception;
        }

        void ForwardTo(HandledTaskFault forwarded)
        {
            lock (this)
            {
                if (!_handled)
                {
                    (_forwards ??= new List<HandledTaskFault>()).Add(forwarded);
                    return;
                }
            }

            forwarded.SetHandled();
        }

        void SetHandled()
        {
            Task[] carriers;
            List<HandledTaskFault> forwards;
            lock (this)
            {
                if (_handled)
                    return;

                _handled = true;
                carriers = _carriers.ToArray();
                _carriers.Clear();
                forwards = _forwards;
                _forwards = null;
            }

            foreach (var task in carriers)
                _ = task.Exception;

            forwards?.ForEach(x => x.SetHandled());
        }
    }
}
