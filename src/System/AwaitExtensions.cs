/*
 * An awaitable that lets an async method continue inline when Dispatcher.IsMainThread is true, and
 * otherwise hands the rest of the method to Dispatcher.RunOnMainThread. Awaiting it calls
 * GetAwaiter, reads IsCompleted, calls OnCompleted only when that is false, and then calls
 * GetResult, which throws if the token was cancelled meanwhile.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using SolmeTix;

namespace System
{
    public static class AwaitExtensions
    {
        public static TaskSchedulerAwaiter SwitchOffMainThreadAsync(CancellationToken cancellationToken)
        {
            // A token that is already cancelled throws here, before any awaiter is created.
            cancellationToken.ThrowIfCancellationRequested();
            return new TaskSchedulerAwaiter(cancellationToken);
        }
        public static TaskSchedulerAwaiter SwitchOffMainThreadAsync()
            => new TaskSchedulerAwaiter(CancellationToken.None);

        public class TaskSchedulerAwaiter : INotifyCompletion
        {
            private CancellationToken _cancellationToken;

            internal TaskSchedulerAwaiter(CancellationToken cancellationToken)
            {
                _cancellationToken = cancellationToken;
                // The thread check happens once, at construction, so it reflects the thread that
                // created the awaiter.
                IsCompleted = Dispatcher.IsMainThread;
            }

            public TaskSchedulerAwaiter GetAwaiter() => this;

            public bool IsCompleted { get; private set; }

            public void OnCompleted(Action continuation)
            {
                if (IsCompleted)
                    throw new Exception();

                Dispatcher.RunOnMainThread(continuation);
            }

            public void GetResult()
            {
                // Cancellation is checked again on resumption, so cancelling during the switch
                // surfaces at the await.
                _cancellationToken.ThrowIfCancellationRequested();
            }
        }

    }
}
