using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace System
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class SystemExtentionMethods
	{
		/// <summary>
		/// Cancels the source, if any, and returns a new one for the next round of work.
		/// </summary>
		public static CancellationTokenSource Recreate(this CancellationTokenSource self)
		{
			self?.CancelSafety();
			return new CancellationTokenSource();
		}

		/// <summary>
		/// Cancels without throwing when the source has already been disposed.
		/// </summary>
		public static void CancelSafety(this CancellationTokenSource self)
		{
			try
			{
				self.Cancel();
			}
			catch (ObjectDisposedException)
			{
			}
		}

		/// <summary>
		/// Once the token is cancelled, the task's outcome no longer matters: the returned task then
		/// completes without a fault. Otherwise it ends as the task does.
		/// </summary>
		public static Task WithBlockingCancellation(this Task self, CancellationToken token)
		{
			return self.ContinueWith(task =>
			{
				if (!token.IsCancellationRequested)
					return task;

				// Reading Exception keeps the dropped fault from being reported unobserved.
				_ = task.Exception;
				return Task.CompletedTask;
			}, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default).Unwrap();
		}

		public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> self)
		{
			return new ObservableCollection<T>(self);
		}

		public static void AddRange<T>(this ICollection<T> self, IEnumerable<T> items)
		{
			foreach (var item in items)
				self.Add(item);
		}

		/// <summary>
		/// The innermost exception, past every wrapping AggregateException and InnerException.
		/// </summary>
		public static Exception GetLowestBaseException(this Exception self)
		{
			var lowest = self;
			for (var next = self.GetBaseException(); next != lowest; next = lowest.GetBaseException())
				lowest = next;
			return lowest;
		}
	}
}
