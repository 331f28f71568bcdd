/*
 * Lets a controller tie object properties to keys of its frame and load values into frame keys.
 * Link sets up a two-way sync between a property reached through a member expression and a frame
 * key. Load runs a load function on a per-controller scheduler, passes the result to OnValueLoaded
 * and then stores it in the frame under the key.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace SolmeTix
{
	using System.ComponentModel;
	using System.Linq.Expressions;

	public abstract class DataController<FRAME>: DataController<object, FRAME>
		where FRAME : IDataHolder
	{
		protected DataController()
		{
		}
	}

	public abstract class DataController<VIEW, FRAME>: BindingController<VIEW, FRAME>, IDataController<VIEW, FRAME>
		where VIEW : class
		where FRAME : IDataHolder
	{
		protected DataController()
		{
		}

		public bool ExclusiveLoading
		{
			get;
			set;
		} = true;

		public void Link<TYPE>(Expression<Func<TYPE>> expr, string key)
		{
			// expr must be a plain member access such as () => item.Name; its member name is also
			// the property name watched for changes.
			var propertyName = ((MemberExpression)expr.Body).Member.Name;
			this.Link(expr, propertyName, key);
		}

		public void Link<TYPE>(Expression<Func<TYPE>> expr, string onPropertyName, string key)
		{

			var memberExpression = (MemberExpression)expr.Body;
			// The object that owns the member is evaluated once, here, so if that owner is later
			// replaced, the new object is not followed.
			var lamda = Expression.Lambda<Func<INotifyPropertyChanged>>(memberExpression.Expression);
			var observableObject = lamda.Compile().Invoke();
			var getter = expr.Compile();

			var val = Expression.Parameter(typeof(TYPE));
			var setterExpr = Expression.Lambda<Action<TYPE>>(Expression.Assign(memberExpression, val), val);
			var setter = setterExpr.Compile();

			// The two flags stop echoes: a frame update sets ofFrame while assigning the property,
			// so the PropertyChanged this raises is not written back to the frame, and ofProperty
			// does the same in the other direction.
			var ofProperty = false;
			var ofFrame = false;
			this.Frame.Subscribe(key, (TYPE value) =>
			{
				if (ofProperty)
				{
					return;
				}

				ofFrame = true;
				setter(value);
				ofFrame = false;
			});

			SubscribeOnPropertyChanged(observableObject, onPropertyName, () =>
			{
				if (ofFrame)
				{
					return;
				}

				ofProperty = true;
				this.Frame?.Set(key, getter());
				ofProperty = false;
			});
		}

		public async Task<N> Load<N>(string key, Func<CancellationToken, Task<N>> loadFunc, CancellationToken token = default(CancellationToken))
		{
			if (_pair == null)
			{
				// While ExclusiveLoading is true, loads run on one exclusive scheduler per
				// controller, so continuations that report results and set frame keys do not
				// overlap each other.
				_pair = new ConcurrentExclusiveSchedulerPair();
			}

			var factory = new TaskFactory(ExclusiveLoading ? _pair.ExclusiveScheduler : _pair.ConcurrentScheduler);
			// StartNew with an async lambda yields a task of a task: this await gets the inner
			// task, and the await below gets its result. ContinueWith uses TaskScheduler.Current,
			// here the chosen scheduler, and task.Result rethrows a failed load wrapped in an
			// AggregateException.
			var loadTask = await factory.StartNew(async () => await loadFunc(token).ContinueWith((task) =>
				{
					var result = task.Result;

					this.OnValueLoaded(key, result);

					Frame?.Set(key, result);

					return result;
				}, TaskContinuationOptions.None)
				.ConfigureAwait(continueOnCapturedContext: true), token).ConfigureAwait(continueOnCapturedContext: true);

			return await loadTask.ConfigureAwait(continueOnCapturedContext: true);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected virtual void OnValueLoaded<N>(string key, N result)
		{
		}

		private ConcurrentExclusiveSchedulerPair _pair;
	}
}
