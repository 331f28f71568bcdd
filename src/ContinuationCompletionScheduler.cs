using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SolmeTix
{
    /// <summary>
    /// Runs the dispatch task of a helper of TaskDispatchingExtentionMethods once the continuation
    /// it reads has completed, on the scheduler that was current when the helper was called, as
    /// the continuation itself was.
    /// </summary>
    internal sealed class ContinuationCompletionScheduler : TaskScheduler
    {
        readonly Task _continuation;
        readonly TaskScheduler _scheduler;

        internal ContinuationCompletionScheduler(Task continuation, TaskScheduler scheduler)
        {
            _continuation = continuation;
            _scheduler = scheduler;
        }

        /// <summary>
        /// Starts the dispatch here; it is queued until the continuation has completed.
        /// </summary>
        internal void StartTransfer(Task dispatch)
        {
            dispatch.Start(this);
        }

        /// <summary>
        /// Called first in the dispatch. A waiter may run the dispatch inline before the
        /// continuation has completed, and the dispatch then waits here for it.
        /// </summary>
        internal void DeferCompletion()
        {
            if (!_continuation.IsCompleted)
                ((IAsyncResult)_continuation).AsyncWaitHandle.WaitOne();
        }

        protected override void QueueTask(Task task)
        {
            _continuation.ContinueWith(_ => TryExecuteTask(task), CancellationToken.None, TaskContinuationOptions.None, _scheduler);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return Array.Empty<Task>();
        }
    }
}
