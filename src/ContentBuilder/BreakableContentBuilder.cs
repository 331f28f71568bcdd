/*
 * Adapts builders with typed, synchronous CanBuild and Build methods that return a BuildResult to
 * ContentBuilder's untyped object-based members, in four arities of one to four arguments. Each
 * override casts the positional objects to the generic types and calls the typed method directly,
 * with no task involved, and BuildAsync is not overridden here. ResultType reports
 * ContentBuilder.BuildResultType, the same as AsyncContentBuilder.
 */
using System;

namespace SolmeTix.ContentBuilder
{
	public abstract class BreakableContentBuilder<ARG> : ContentBuilder
	{
		public abstract bool CanBuild(ARG arg);
		public abstract BuildResult Build(ARG arg);
		/// <summary>
		/// One array per closed generic type, listing the generic parameter types in call order.
		/// </summary>
		static readonly Type[] _argTypes = new Type[] { typeof(ARG) };
		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
			return CanBuild ((ARG)arg1);
		}
		internal override object Build (object arg1, object arg2, object arg3, object[] args)
		{
			// The typed BuildResult is returned as object with no waiting, and any exception from
			// the typed Build propagates unchanged.
			return this.Build ((ARG)arg1);
		}

		internal override Type ResultType
		{
			get{ return ContentBuilder.BuildResultType; }
		}
		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
	}

	public abstract class BreakableContentBuilder<ARG1, ARG2> : ContentBuilder
	{
		public abstract bool CanBuild(ARG1 arg1, ARG2 arg2);
		public abstract BuildResult Build(ARG1 arg1, ARG2 arg2);
		static readonly Type[] _argTypes = new Type[] { typeof(ARG1), typeof(ARG2) };
		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
			// arg3 and args are ignored in the two-argument form.
			return CanBuild ((ARG1)arg1, (ARG2)arg2);
		}
		internal override object Build (object arg1, object arg2, object arg3, object[] args)
		{
			return this.Build ((ARG1)arg1, (ARG2)arg2);
		}

		internal override Type ResultType
		{
			get{ return ContentBuilder.BuildResultType; }
		}
		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
	}

	public abstract class BreakableContentBuilder<ARG1, ARG2, ARG3> : ContentBuilder
	{
		public abstract bool CanBuild(ARG1 arg1, ARG2 arg2, ARG3 arg3);
		public abstract BuildResult Build(ARG1 arg1, ARG2 arg2, ARG3 arg3);
		static readonly Type[] _argTypes = new Type[] { typeof(ARG1), typeof(ARG2), typeof(ARG3) };
		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
			return CanBuild ((ARG1)arg1, (ARG2)arg2, (ARG3)arg3);
		}
		internal override object Build (object arg1, object arg2, object arg3, object[] args)
		{
			return this.Build ((ARG1)arg1, (ARG2)arg2, (ARG3)arg3);
		}

		internal override Type ResultType
		{
			get{ return ContentBuilder.BuildResultType; }
		}
		internal override Type[] ArgumentTypes
		{
			get { return _argTypes; }
		}
	}

	public abstract class BreakableContentBuilder<ARG1, ARG2, ARG3, ARG4> : ContentBuilder
	{
		public abstract bool CanBuild(ARG1 arg1, ARG2 arg2, ARG3 arg3, ARG4 arg4);
		public abstract BuildResult Build(ARG1 arg1, ARG2 arg2, ARG3 arg3, ARG4 arg4);
		static readonly Type[] _argTypes = new Type[] { typeof(ARG1), typeof(ARG2), typeof(ARG3), typeof(ARG4) };
		internal override bool CanBuild (object arg1, object arg2, object arg3, object[] args)
		{
			// ARG4 is read from args[0], so callers of the four-argument form must pass a non-null
			// args with at least one element.
			return CanBuild ((ARG1)arg1, (ARG2)arg2, (ARG3)arg3, (ARG4)args [0]);
		}
		internal override object Build (object arg1, object arg2, object arg3, object[] args)
		{
			// Uses the same argument layout as CanBuild above: three positional objects followed
			// by the first element of args.
			return this.Build ((ARG1)arg1, (ARG2)arg2, (ARG3)arg3, (ARG4)args [0]);
		}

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
