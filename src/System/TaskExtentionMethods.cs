/*
 * Task helpers built on a delay driven by the statically imported Timer, and on retrying work that
 * faults. Each RepeatTaskIfFailed overload starts the work through a self-calling run delegate and
 * watches it with ContinueWith. A TaskCompletionSource then ends with the first success, with a
 * cancellation, or with the last fault once countOfRepeats attempts are used.
 */
using System.Threading.Tasks;
using static SolmeTix.Timer;

namespace System
{
	public static class TaskExtentionMethods
	{
		public static Task Delay(this TaskFactory factory, int timeout)
		{
			var tcs = new TaskCompletionSource<bool>();
			// The returned task completes when Background.SheduleAction fires the scheduled
			// callback after timeout.
			Background.SheduleAction(() => { tcs.SetResult(true); }, timeout);
			return tcs.Task;
		}

        public static Task RepeatTaskIfFailed(this TaskFactory factory, Action action, int timeoutBeforeRepeat, int countOfRepeats)
        {
            // Wrapping the action in Task.Run makes each call start a fresh attempt.
            Func<Task> createTask = () => Task.Run(action);
            return RepeatTaskIfFailed(factory, createTask, timeoutBeforeRepeat, countOfRepeats);
        }

        public static Task RepeatTaskIfFailed(this TaskFactory factory, Func<Task> runTask, int timeoutBeforeRepeat, int countOfRepeats)
        {
            var tcs = new TaskCompletionSource<object>(TaskCreationOptions.None);

            // counter is shared by all attempts through the closure and counts retries, so there
            // are at most countOfRepeats runs: with 3, the first run and two retries; with 1 or
            // less, the first fault fails the task.
            int counter = 0;
            // run is declared as null first so that the lambda can refer to itself when retrying.
            Action run = null;
            run = () =>
            {
                runTask().ContinueWith(x =>
                {
                    if (x.IsFaulted)
                    {
                        if (counter < countOfRepeats - 1)
                        {
                            counter++;
                            // This overload blocks the continuation's thread for the whole delay
                            // before starting the next attempt.
                            Delay(Task.Factory, timeoutBeforeRepeat).Wait();
                            run();
                        }
                        else
                        {
                            // Only the final attempt's AggregateException reaches the returned
                            // task; faults from earlier attempts are discarded.
                            tcs.TrySetException(x.Exception);
                        }
                    }
                    if (x.IsCanceled)
                    {
                        tcs.TrySetCanceled();
                    }
                    if (!x.IsFaulted && !x.IsCanceled)
                    {
                        tcs.TrySetResult(null);
                    }
                });
            };
            run();
            return tcs.Task;
        }

        public static Task<RESULT> RepeatTaskIfFailed<RESULT>(this TaskFactory<RESULT> factory, Func<RESULT> function, int timeoutBeforeRepeat, int countOfRepeats)
        {
            Func<Task<RESULT>> createTask = () => Task.Run(function);
            return RepeatTaskIfFailed<RESULT>(factory, createTask, timeoutBeforeRepeat, countOfRepeats);
        }

        public static Task<RESULT> RepeatTaskIfFailed<RESULT>(this TaskFactory<RESULT> factory, Func<Task<RESULT>> runTask, int timeoutBeforeRepeat, int countOfRepeats)
        {
            var tcs = new TaskCompletionSource<RESULT>(TaskCreationOptions.None);

            int counter = 0;
            Action run = null;
            run = () =>
            {
                runTask().ContinueWith(x =>
                {
                    if (x.IsFaulted)
                    {
                        if (counter < countOfRepeats - 1)
                        {
                            counter++;
                            // Unlike the non-generic overload, the retry is chained on Task.Delay,
                            // so no thread waits during the pause.
                            Task.Delay(timeoutBeforeRepeat).ContinueWith(t => run());
                        }
                        else
                        {
                            tcs.TrySetException(x.Exception);
                        }
                    }
					if (x.IsCanceled)
					{
						tcs.TrySetCanceled();
					}					
					if (!x.IsFaulted && !x.IsCanceled)
                    {
                        // Result is read only after fault and cancellation are ruled out, so
                        // reading it does not throw.
                        tcs.TrySetResult(x.Result);
                    }
                });
            };
            run();
            return tcs.Task;
        }
	}
}
