using System.Runtime.CompilerServices;
using SolmeTix;

namespace System
{
	/// <summary>
	/// Dispatching extension methods to handle task completions on the UI Thread.
	/// </summary>
	public static class TaskDispatchingExtentionMethods
	{
		/// <summary>
		/// Maps each task returned by Continue's fault-tracking path to the step that carries its
		/// fault onward, so a helper chained on that task finds the step. Entries do not keep their
		/// task alive.
		/// </summary>
		private static readonly ConditionalWeakTable<Threading.Tasks.Task, FaultStep> FaultSteps = [];

		/// <summary>
		/// Forwarded is the fault outcome the next link inherits. Once released is set, Observe no
		/// longer tracks the task. The lock keeps Release and Track from interleaving, so a task is
		/// never tracked after its step was released.
		/// </summary>
		sealed class FaultStep
		{
			internal HandledTaskFault Forwarded;
			bool released;

			internal void Release(Threading.Tasks.Task task)
			{
				lock (this)
				{
					released = true;
					Forwarded?.Release(task);
				}
			}

			internal void Observe(Threading.Tasks.Task task)
			{
				// No forwarded fault means this link has nothing to track.
				if (Forwarded is not { } forwarded)
				{
					return;
				}
				lock (this)
				{
					if (!released)
					{
						forwarded.Track(task);
					}
				}
				// Runs outside the lock, and also after release.
				forwarded.ObserveIfHandled(task);
			}
		}

		#region FaultCleanup extension

		/// <summary>
		/// Attaches the continuation on the current Task. If the task faults,
		/// <paramref name="cleanup"/> is dispatched to the main thread and the
		/// fault is forwarded to the returned task.
		/// </summary>
		/// <param name="cleanup">Releases the resource ownership acquired by the awaited operation.</param>
		internal static Threading.Tasks.Task OnFaultCleanup(this Threading.Tasks.Task source, Action cleanup)
		{
			// The cleanup is queued only when source faulted. The returned task still faults,
			// because ForwardFault rethrows.
			return Continue(
				source,
				beforeResult: task => DispatchCleanup(task, cleanup),
				result: ForwardFault);
		}

		/// <summary>
		/// Attaches the continuation on the current Task. If the task faults,
		/// <paramref name="cleanup"/> is dispatched to the main thread and the
		/// fault is forwarded to the returned task.
		/// </summary>
		/// <param name="cleanup">Releases ownership of the resource acquired by the awaited operation.</param>
		internal static Threading.Tasks.Task<T> OnFaultCleanup<T>(this Threading.Tasks.Task<T> source, Action cleanup)
		{
			// Reading Result rethrows a fault, so the returned task still faults after the cleanup
			// is queued.
			return Continue(
				source,
				beforeResult: task => DispatchCleanup(task, cleanup),
				result: task => task.Result);
		}

		static void DispatchCleanup(Threading.Tasks.Task task, Action cleanup)
		{
			if (task.IsFaulted)
			{
				Dispatcher.RunOnMainThread(cleanup);
			}
		}

		#endregion

		#region OnCompletedOnUI extensions

		/// <summary>
		/// Attaches the continuation on the current Task. If it succeeds, the
		/// continuation call is dispatched to the main thread. Otherwise, the
		/// task is returned as is.
		/// </summary>
		/// <param name="handler">Handler.</param>
		/// <param name="token">Token.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static Threading.Tasks.Task<T> OnCompletedOnUI<T>(this Threading.Tasks.Task<T> self, Action<T> handler, Threading.CancellationToken token)
		{
			return Continue(
				self,
				beforeResult: antecedent =>
				{
					// Result is read only after a successful completion, so reading it here cannot
					// throw.
					if (antecedent.IsCompletedSuccessfully)
					{
						// The value is captured before dispatch, so the handler gets it without
						// touching the task again.
						var value = antecedent.Result;

						Dispatcher.RunOnMainThread(() =>
						{
							handler(value);
						});
					}
				},
				result: antecedent => antecedent.Result,
				token: token,
				onlyOnSuccess: true);
		}


		/// <summary>
		/// Attaches the continuation on the current Task. If it succeeds, the
		/// continuation call is dispatched to the main thread. Otherwise, the
		/// task is returned as is.
		/// </summary>
		/// <param name="handler">Handler.</param>
		/// <param name="token">Token.</param>
		public static Threading.Tasks.Task OnCompletedOnUI(this Threading.Tasks.Task task, Action handler, Threading.CancellationToken token)
		{
			return Continue(
				task,
				beforeResult: antecedent =>
				{
					if (antecedent.IsCompletedSuccessfully)
					{
						Dispatcher.RunOnMainThread(handler);
					}
				},
				result: ForwardFault,
				token: token,
				onlyOnSuccess: true);
		}

		/// <summary>
		/// Attaches the continuation on the current Task. If it succeeds, the
		/// continuation call is dispatched to the main thread. Otherwise, the
		/// task is returned as is.
		/// </summary>
		/// <param name="handler">Handler.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static Threading.Tasks.Task<T> OnCompletedOnUI<T>(this Threading.Tasks.Task<T> self, Action<T> handler)
		{
			return self.OnCompletedOnUI(handler, Threading.CancellationToken.None);
		}

		/// <summary>
		/// Attaches the continuation on the current Task. If it succeeds, the
		/// continuation call is dispatched to the main thread. Otherwise, the
		/// task is returned as is.
		/// </summary>
		/// <param name="handler">Handler.</param>
		public static Threading.Tasks.Task OnCompletedOnUI(this Threading.Tasks.Task task, Action handler)
		{
			return task.OnCompletedOnUI(handler, Threading.CancellationToken.None);
		}

		#endregion

		#region OnFaultOnUI extensions

		/// <summary>
		/// Attaches the continuation on the current Task. If fault is passed to
		/// the continuation it is dispatched to the main thread. Otherwise, the
		/// task is returned as is.
		/// </summary>
		/// <param name="handler">Handler receiving the lowest base exception of the fault.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static Threading.Tasks.Task<T> OnFaultOnUI<T>(this Threading.Tasks.Task<T> self, Action<Exception> handler)
		{
			// A fault handler is given, so this takes the fault-tracking path unless source has
			// already succeeded. The returned task still faults. What happens to the fault is
			// decided by the HandledTaskFault the handler returns.
			return self.Continue(
				beforeResult: null,
				result: antecedent => antecedent.Result,
				token: default,
				faultHandler: (t, previous) => DispatchFault(t, previous, handler));
		}

		/// <summary>
		/// Attaches the continuation on the current Task. If fault is passed to
		/// the continuation it is dispatched to the main thread. Otherwise, the
		/// task is returned as is.
		/// </summary>
		/// <param name="handler">Handler receiving the lowest base exception of the fault.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "VSTHRD200:Use \"Async\" suffix for async methods", Justification = "Unit testing")]
		public static Threading.Tasks.Task OnFaultOnUI(this Threading.Tasks.Task task, Action<Exception> handler)
		{

			return task.Continue(
				beforeResult: null,
				result: ForwardFault,
				token: default,
				faultHandler: (t, previous) => DispatchFault(t, previous, handler));
		}

		/// <summary>
		/// Attaches the continuation on the current Task. If fault is passed to
		/// the continuation it is dispatched to the main thread. Otherwise, the
		/// task is returned as is.
		/// </summary>
		/// <param name="handler">Handler.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static Threading.Tasks.Task<T> OnFaultOnUI<T>(this Threading.Tasks.Task<T> self, Action handler)
		{
			return self.Continue(
				beforeResult: null,
				result: antecedent => antecedent.Result,
				token: default,
				faultHandler: (t, previous) => DispatchFault(t, previous, handler));
		}

		/// <summary>
		/// Attaches the continuation on the current Task. If fault is passed to
		/// the continuation it is dispatched to the main thread. Otherwise, the
		/// task is returned as is.
		/// </summary>
		/// <param name="handler">Handler.</param>
		public static Threading.Tasks.Task OnFaultOnUI(this Threading.Tasks.Task task, Action handler)
		{
			return task.Continue(
				beforeResult: null,
				result: ForwardFault,
				token: default,
				faultHandler: (t, previous) => DispatchFault(t, previous, handler));
		}

		#endregion

		#region OnContinueOnUI extension

		/// <summary>
		/// Attaches the continuation on the current Task. The continuation is dispatched
		/// to the main thread in all circumstances (success and fault).
		/// </summary>
		/// <param name="handler">Handler.</param>
		public static Threading.Tasks.Task OnContinueOnUI(this Threading.Tasks.Task self, Action handler)
		{
			return Continue(
				self,
				beforeResult: t => Dispatcher.RunOnMainThread(handler),
				result: ForwardFault,
				token: default,
				onlyOnSuccess: false);
		}

		/// <summary>
		/// Attaches the continuation on the current Task. The continuation is dispatched
		/// to the main thread in all circumstances (success and fault).
		/// </summary>
		/// <param name="handler">Handler.</param>
		public static Threading.Tasks.Task<T> OnContinueOnUI<T>(this Threading.Tasks.Task<T> self, Action handler)
		{
			return Continue(
				self,
				beforeResult: t => Dispatcher.RunOnMainThread(handler),
				result: antecedent => antecedent.Result,
				token: default,
				onlyOnSuccess: false);
		}

		/// <summary>
		/// Attaches the continuation on the current Task. The continuation is dispatched
		/// to the main thread in all circumstances (success and fault).
		/// </summary>
		/// <param name="handler">Handler.</param>
		public static Threading.Tasks.Task<T> OnContinueOnUI<T>(this Threading.Tasks.Task<T> self, Action<Threading.Tasks.Task<T>> handler)
		{
			return Continue(
				self,
				beforeResult: t => Dispatcher.RunOnMainThread(() =>
				{
					handler(t);
				}),
				result: antecedent => antecedent.Result,
				token: default,
				onlyOnSuccess: false);
		}

		#endregion

		static HandledTaskFault DispatchFault(Threading.Tasks.Task task, FaultStep previous, Action<Exception> handler)
		{
			// Reading Exception marks the fault as observed for
			// TaskScheduler.UnobservedTaskException. Only then is the previous step released from
			// tracking this task.
			var aggregate = task.Exception;
			previous?.Release(task);
			// Only called for a faulted source (see Continue), so the aggregate is non-null here.
			var cause = aggregate!.GetLowestBaseException();

			var handled = HandledTaskFault.Dispatch(() => handler(cause));
			// The inherited forwarded fault, if any, is passed together with this handler's
			// outcome.
			return HandledTaskFault.ForwardOutcome(aggregate, cause, handled, previous?.Forwarded);
		}

		static HandledTaskFault DispatchFault(Threading.Tasks.Task task, FaultStep previous, Action handler)
		{
			// The handler gets no exception, so the cause is passed as null.
			var handled = HandledTaskFault.Dispatch(handler);
			return HandledTaskFault.ForwardOutcome(task.Exception, null, handled, previous?.Forwarded);
		}

		/// <summary>
		/// Rethrows the antecedent's AggregateException as is, so the continuation faults with it
		/// nested inside a new AggregateException. Returning true lets the non-generic overloads
		/// reuse the Task&lt;TResult&gt; path.
		/// </summary>
		static bool ForwardFault(Threading.Tasks.Task task)
		{
			if (task.Exception is { } exception)
			{
				throw exception;
			}
			return true;
		}

		static Threading.Tasks.Task<TResult> Continue<TTask, TResult>(
			this TTask source,
			Action<TTask> beforeResult,
			Func<TTask, TResult> result,
			Threading.CancellationToken token = default,
			Func<Threading.Tasks.Task, FaultStep, HandledTaskFault> faultHandler = null,
			bool onlyOnSuccess = false)
				where TTask : Threading.Tasks.Task
		{
			// Only a task returned by an earlier helper's fault-tracking path has a step.
			FaultSteps.TryGetValue(source, out var previousStep);

			// With no inherited step and no fault handler there is no fault to carry, and a task
			// that already succeeded has none. A plain continuation is enough. Nothing is recorded
			// for it, so a link chained on the result starts a fresh chain.
			if ((previousStep is null && faultHandler is null) || source.IsCompletedSuccessfully)
			{
				return source.ContinueWith(
					_ =>
					{
						beforeResult?.Invoke(source);
						return result(source);
					},
					token);
			}

			// The step for the returned task. Its Forwarded is set only when source faulted.
			var step = new FaultStep();
			// Written by the continuation when source faults, and read afterwards in the dispatch
			// stage.
			HandledTaskFault candidate = null;
			var continuation = source.ContinueWith(
				_ =>
				{
					beforeResult?.Invoke(source);
					if (source.IsFaulted)
					{
						// A handler may claim the original fault and suppress its propagation.
						// Otherwise, a following ownership continuation forwards the original fault.
						candidate = faultHandler is null
							? previousStep?.Forwarded
							: faultHandler(source, previousStep);
						if (onlyOnSuccess)
						{
							// Success-only ownership handlers forward their inherited fault.
							step.Forwarded = candidate;
						}
						previousStep?.Release(source);
					}
					return result(source);
				},
				token);

			// A success-only link returns the continuation itself, with no dispatch stage. Its
			// step already received the inherited fault above.
			if (onlyOnSuccess)
			{
				FaultSteps.Add(continuation, step);
				ObserveCompletion(continuation, step);
				return continuation;
			}

			var scheduler = new ContinuationCompletionScheduler(continuation, Threading.Tasks.TaskScheduler.Current);
			// Built unstarted with HideScheduler, so code inside it sees the default scheduler as
			// TaskScheduler.Current, not the one captured above.
			var dispatch = new Threading.Tasks.Task<TResult>(() =>
			{
				scheduler.DeferCompletion();
				if (continuation.IsFaulted)
				{
					var exceptions = continuation.Exception.InnerExceptions;
					if (exceptions.Count == 1)
					{
						// Only a single-exception fault passes the handler's outcome on to the
						// next link.
						step.Forwarded = candidate;
					}
					else
					{
						// Entries after the first are cast to AggregateException. Their inner
						// exceptions are raised on a child attached to this dispatch task, so they
						// fault it too, and nothing is forwarded.
						for (int i = 1; i < exceptions.Count; i++)
						{
							var child = new Threading.Tasks.TaskCompletionSource(Threading.Tasks.TaskCreationOptions.AttachedToParent);
							child.SetException(((AggregateException)exceptions[i]).InnerExceptions);
						}
					}
				}

				// GetResult rethrows the continuation's first exception without adding a new
				// AggregateException around it, or returns its result.
				return continuation.GetAwaiter().GetResult();
			}, Threading.CancellationToken.None, Threading.Tasks.TaskCreationOptions.HideScheduler);
			// The step and its observer are attached before the task is handed over. That way a
			// chained helper, or the observer, can find the step once the task is running.
			FaultSteps.Add(dispatch, step);
			ObserveCompletion(dispatch, step);
			scheduler.StartTransfer(dispatch);
			return dispatch;
		}

		static void ObserveCompletion(Threading.Tasks.Task task, FaultStep step)
		{
			// Runs only when the task faulted: both success and cancellation are excluded.
			// CancellationToken.None means the observer itself can never be skipped.
			task.ContinueWith(
				finished => step.Observe(finished),
				Threading.CancellationToken.None,
				Threading.Tasks.TaskContinuationOptions.NotOnRanToCompletion
					| Threading.Tasks.TaskContinuationOptions.NotOnCanceled
					| Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously,
				Threading.Tasks.TaskScheduler.Default);
		}

		#region Awaiter

		public static UIThreadSchedulerAwaiter SwitchOffMainThreadAsync(Threading.CancellationToken cancellationToken)
		{
			// A token cancelled before the call throws at once, not at the await.
			cancellationToken.ThrowIfCancellationRequested();

			return new UIThreadSchedulerAwaiter(cancellationToken);
		}

		public static UIThreadSchedulerAwaiter SwitchOffMainThreadAsync()
		{
			return new UIThreadSchedulerAwaiter(Threading.CancellationToken.None);
		}

		public class UIThreadSchedulerAwaiter : INotifyCompletion
		{
			Threading.CancellationToken _cancellationToken;

			internal UIThreadSchedulerAwaiter(Threading.CancellationToken cancellationToken)
			{
				_cancellationToken = cancellationToken;
				// Fixed at construction. On the main thread the await continues inline, and from
				// any other thread the continuation is queued to the main thread.
				IsCompleted = Dispatcher.IsMainThread;
			}

			public UIThreadSchedulerAwaiter GetAwaiter()
			{
				return this;
			}

			public bool IsCompleted { get; private set; }

			public void OnCompleted(Action continuation)
			{
				// The await pattern never calls OnCompleted when IsCompleted is true, so this
				// throws only on a manual call.
				if (IsCompleted)
				{
					throw new Exception();
				}

				Dispatcher.RunOnMainThread(continuation);
			}

			public void GetResult()
			{
				// Checked again after the hop, so cancellation that arrives while waiting throws
				// on the main thread.
				_cancellationToken.ThrowIfCancellationRequested();
			}
		}

		#endregion
	}
}
