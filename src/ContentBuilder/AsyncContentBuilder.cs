/*
 * Adapts builders written with typed, Task-returning CanBuild and Build methods to
 * ContentBuilder's untyped object-based members, in four arities of one to four arguments. Each
 * internal override casts the positional objects to the declared generic types and forwards them
 * to the abstract typed method. The synchronous Build blocks on the returned task, while
 * BuildAsync awaits it. ResultType always reports ContentBuilder.BuildResultType, and
 * ArgumentTypes returns a static array of the generic parameter types, one array per closed
 * generic type.
 */
using System;
using System.Threading.Tasks;

namespace SolmeTix.ContentBuilder
{
	public abstract class AsyncContentBuilder<ARG> : ContentBuilder
	{
		public abstract bool CanBuild(ARG arg);
		public abstract Task<BuildResult> Build(ARG arg);
		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
			// A value that cannot be cast to ARG throws here before the typed CanBuild runs; arg2,
			// arg3 and args are ignored in this arity.
			return CanBuild ((ARG)arg1);
		}
		internal override object Build (object arg1, object arg2, object arg3, object[] args)
		{
		    // Blocks the calling thread until the task finishes; a fault in the task surfaces from
		    // Wait as an AggregateException rather than the original exception.
		    var t = this.Build ((ARG)arg1);
		    t.Wait();
		    return t.Result;
		}

		internal override async Task<object> BuildAsync (object arg1, object arg2, object arg3, object[] args)
		{
			// Awaiting rethrows the task's own exception unwrapped, unlike the blocking Build
			// above, and the BuildResult is returned as object.
			return await Build ((ARG)arg1);
		}

		/// <summary>
		/// Built once per closed generic type: AsyncContentBuilder&lt;string&gt; gets its own
		/// one-element array holding typeof(string), shared by all its instances.
		/// </summary>
		static readonly Type[] _argTypes = new Type[] { typeof(ARG) };
		internal override Type ResultType
		{
			get{ return ContentBuilder.BuildResultType; }
		}

		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
	}

	public abstract class AsyncContentBuilder<ARG1, ARG2> : ContentBuilder
	{
		public abstract bool CanBuild(ARG1 arg1, ARG2 arg2);
		public abstract Task<BuildResult> Build(ARG1 arg1, ARG2 arg2);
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


		static readonly Type[] _argTypes = new Type[] { typeof(ARG1), typeof(ARG2) };
		internal override Type ResultType
		{
			get{ return ContentBuilder.BuildResultType; }
		}

		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
	}

	public abstract class AsyncContentBuilder<ARG1, ARG2, ARG3> : ContentBuilder
	{
		public abstract bool CanBuild(ARG1 arg1, ARG2 arg2, ARG3 arg3);
		public abstract Task<BuildResult> Build(ARG1 arg1, ARG2 arg2, ARG3 arg3);
		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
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


		static readonly Type[] _argTypes = new Type[] { typeof(ARG1), typeof(ARG2), typeof(ARG3) };
		internal override Type ResultType
		{
			get{ return ContentBuilder.BuildResultType; }
		}

		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
	}

	public abstract class AsyncContentBuilder<ARG1, ARG2, ARG3, ARG4> : ContentBuilder
	{
		public abstract bool CanBuild(ARG1 arg1, ARG2 arg2, ARG3 arg3, ARG4 arg4);
		public abstract Task<BuildResult> Build(ARG1 arg1, ARG2 arg2, ARG3 arg3, ARG4 arg4);
		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
			// The fourth argument is taken from args[0], not from a fourth positional parameter,
			// so args must be non-null and hold at least one element or this throws.
			return CanBuild ((ARG1)arg1, (ARG2)arg2, (ARG3)arg3, (ARG4)args [0]);
		}
		internal override object Build (object arg1, object arg2, object arg3, object[] args)
		{
		    var t = this.Build ((ARG1)arg1, (ARG2)arg2, (ARG3)arg3, (ARG4)args [0]);
		    t.Wait();
		    return t.Result;
		}

		internal override async Task<object> BuildAsync (object arg1, object arg2, object arg3, object[] args)
		{
			return await Build ((ARG1)arg1, (ARG2)arg2, (ARG3)arg3, (ARG4)args [0]);
		}


		static readonly Type[] _argTypes = new Type[] { typeof(ARG1), typeof(ARG2), typeof(ARG3), typeof(ARG4) };
		internal override Type ResultType
		{
			get{ return ContentBuilder.BuildResultType; }
		}

		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
	}
}
