/*
 * Adapts factories with typed, Task-returning CanBuild and Build methods to ContentBuilder's
 * untyped object-based members, for zero to three arguments plus a RESULT type. The internal
 * overrides cast the positional objects to the declared argument types and forward them to the
 * abstract methods. Synchronous Build blocks on the returned task, and BuildAsync awaits it.
 * Unlike AsyncContentBuilder, ResultType reports typeof(RESULT), so each factory declares what it
 * produces.
 */
using System;
using System.Threading.Tasks;

namespace SolmeTix.ContentBuilder
{
	public abstract class AsyncFactory<RESULT> : ContentBuilder
	{
		public abstract bool CanBuild();
		public abstract Task<RESULT> Build();

		/// <summary>
		/// Empty because the parameterless factory takes no arguments; arg1, arg2, arg3 and args
		/// are all ignored by its overrides.
		/// </summary>
		static readonly Type[] _argTypes = new Type[] { };

		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
			return CanBuild ();
		}
		internal override object Build (object arg1, object arg2, object arg3, object[] args)
		{
		    // Wait blocks until the factory task completes, and a failure is rethrown wrapped in
		    // an AggregateException; otherwise t.Result is the produced RESULT, returned as
		    // object.
		    var t = this.Build ();
		    t.Wait();
		    return t.Result;
		}

		internal override async Task<object> BuildAsync (object arg1, object arg2, object arg3, object[] args)
		{
			// Awaiting yields the task's own exception rather than an AggregateException.
			return await Build ();
		}

		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
		internal override Type ResultType
		{
			// Reports the generic RESULT type itself, so AsyncFactory<string> reports
			// typeof(string).
			get { return typeof(RESULT); }
		}
	}

	public abstract class AsyncFactory<ARG, RESULT> : ContentBuilder
	{
		public abstract bool CanBuild(ARG arg);
		public abstract Task<RESULT> Build(ARG arg);

		static readonly Type[] _argTypes = new Type[] { typeof(ARG) };

		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
			// An arg1 that cannot be cast to ARG throws before the typed CanBuild runs.
			return CanBuild ((ARG)arg1);
		}
		internal override object Build (object arg1, object arg2, object arg3, object[] args)
		{
		    var t = this.Build ((ARG)arg1);
		    t.Wait();
		    return t.Result;
		}

		internal override async Task<object> BuildAsync (object arg1, object arg2, object arg3, object[] args)
		{
			return await Build ((ARG)arg1);
		}

		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
		internal override Type ResultType
		{
			get { return typeof(RESULT); }
		}
	}

	public abstract class AsyncFactory<ARG1, ARG2, RESULT> : ContentBuilder
	{
		public abstract bool CanBuild(ARG1 arg1, ARG2 arg2);
		public abstract Task<RESULT> Build(ARG1 arg1, ARG2 arg2);

		static readonly Type[] _argTypes = new Type[] { typeof(ARG1), typeof(ARG2) };

		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
			return CanBuild ((ARG1)arg1, (ARG2)arg2);
		}
		internal override object Build (object arg1, object arg2, object arg3, object[] args)
		{
		    var t = this.Build ((ARG1)arg1, (ARG2)arg2);
		    t.Wait();
		    return t.Result;
		}

		internal override async Task<object> BuildAsync (object arg1, object arg2, object arg3, object[] args)
		{
			return await Build ((ARG1)arg1, (ARG2)arg2);
		}

		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
		internal override Type ResultType
		{
			get { return typeof(RESULT); }
		}
	}

	public abstract class AsyncFactory<ARG1, ARG2, ARG3, RESULT> : ContentBuilder
	{
		public abstract bool CanBuild(ARG1 arg1, ARG2 arg2, ARG3 arg3);
		public abstract Task<RESULT> Build(ARG1 arg1, ARG2 arg2, ARG3 arg3);

		static readonly Type[] _argTypes = new Type[] { typeof(ARG1), typeof(ARG2), typeof(ARG3) };

		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
			// Only the three positional objects are used; args is ignored in this, the largest
			// factory arity.
			return CanBuild ((ARG1)arg1, (ARG2)arg2, (ARG3)arg3);
		}
		internal override object Build (object arg1, object arg2, object arg3, object[] args)
		{
		    var t = this.Build ((ARG1)arg1, (ARG2)arg2, (ARG3)arg3);
		    t.Wait();
		    return t.Result;
		}

		internal override async Task<object> BuildAsync (object arg1, object arg2, object arg3, object[] args)
		{
			return await Build ((ARG1)arg1, (ARG2)arg2, (ARG3)arg3);
		}

		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
		internal override Type ResultType
		{
			get { return typeof(RESULT); }
		}
	}
}
