/*
 * Defines the typed base classes that parts derive from, over one untyped IBuildPart contract with
 * three object slots plus an array of the rest. ContentBuilder<...> variants match
 * BuildChain.Build calls: the node lands in the first slot and each build returns Continue.
 * Factory<...> variants match BuildChain.Create calls and return a typed result. Each variant
 * exposes its generic parameters as ArgumentTypes and its result type as ResultType. The chain
 * checks these through IsValidArgumentTypes before calling CanBuild or Build, so the casts in the
 * sealed overrides only see fitting values.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace SolmeTix.ContentBuilder
{

    /// <summary>
    /// ARG receives the node, so this variant matches Build(node) with no extra arguments.
    /// </summary>
    public abstract class ContentBuilder<ARG> : ContentBuilder
    {
        /// <summary>
        /// One array per closed generic type, shared by all its instances.
        /// </summary>
        private static readonly Type[] _argTypes = new[] { typeof(ARG) };
        //-------------------------------------------------------------------
        public abstract bool CanBuild(ARG arg);

        /// <summary>
        /// Called by the chain only after CanBuild returned true for the same arguments.
        /// </summary>
        public abstract void Build(ARG arg);
        //-------------------------------------------------------------------
        internal sealed override bool CanBuild(object arg1, object arg2, object arg3, object[] args)
        { return this.CanBuild((ARG)arg1); }
        //-------------------------------------------------------------------
        internal sealed override object Build(object arg1, object arg2, object arg3, object[] args)
        {
            this.Build((ARG)arg1);
            // Always Continue, so a typed content builder never stops the chain; only a part that
            // overrides the untyped Build directly could return Break.
            return BuildResult.Continue;
        }
        //-------------------------------------------------------------------
        internal sealed override Type ResultType { get { return BuildResultType; } }
        //-------------------------------------------------------------------
        internal sealed override Type[] ArgumentTypes { get { return _argTypes; } }
    }

    // ====================================================================
    public abstract class ContentBuilder<ARG1, ARG2> : ContentBuilder
    {
        /// <summary>
        /// ARG1 takes the node and ARG2 the first extra argument of Build.
        /// </summary>
        private static readonly Type[] _argTypes = new[] { typeof(ARG1), typeof(ARG2) };
        //-------------------------------------------------------------------
        public abstract bool CanBuild(ARG1 arg1, ARG2 arg2);

        public abstract void Build(ARG1 arg1, ARG2 arg2);
        //-------------------------------------------------------------------
        internal sealed override bool CanBuild(object arg1, object arg2, object arg3, object[] args)
        { return this.CanBuild((ARG1)arg1, (ARG2)arg2); }
        //-------------------------------------------------------------------
        internal sealed override object Build(object arg1, object arg2, object arg3, object[] args)
        {
            // The third slot and the array are ignored; the type match already guarantees only two
            // values were passed.
            this.Build((ARG1)arg1, (ARG2)arg2);
            return BuildResult.Continue;
        }
        //-------------------------------------------------------------------
        internal sealed override Type ResultType { get { return BuildResultType; } }
        //-------------------------------------------------------------------
        internal sealed override Type[] ArgumentTypes { get { return _argTypes; } }
    }

    // ====================================================================
    public abstract class ContentBuilder<ARG1, ARG2, ARG3> : ContentBuilder
    {
        /// <summary>
        /// Node plus two extra arguments, which fill all three fixed slots.
        /// </summary>
        private static readonly Type[] _argTypes = new[] { typeof(ARG1), typeof(ARG2), typeof(ARG3) };
        //-------------------------------------------------------------------
        public abstract bool CanBuild(ARG1 arg1, ARG2 arg2, ARG3 arg3);

        public abstract void Build(ARG1 arg1, ARG2 arg2, ARG3 arg3);
        //-------------------------------------------------------------------
        internal sealed override bool CanBuild(object arg1, object arg2, object arg3, object[] args)
        { return this.CanBuild((ARG1)arg1, (ARG2)arg2, (ARG3)arg3); }
        //-------------------------------------------------------------------
        internal sealed override object Build(object arg1, object arg2, object arg3, object[] args)
        {
            // Null values reach the casts only when the declared type is a reference or Nullable
            // type, so these casts do not fail on null.
            this.Build((ARG1)arg1, (ARG2)arg2, (ARG3)arg3);
            return BuildResult.Continue;
        }
        //-------------------------------------------------------------------
        internal sealed override Type ResultType { get { return BuildResultType; } }
        //-------------------------------------------------------------------
        internal sealed override Type[] ArgumentTypes { get { return _argTypes; } }
    }

    // ====================================================================
    public abstract class ContentBuilder<ARG1, ARG2, ARG3, ARG4> : ContentBuilder
    {
        /// <summary>
        /// The fourth type is read from the rest array, because a Build call only has three fixed
        /// slots including the node.
        /// </summary>
        private static readonly Type[] _argTypes = new[] { typeof(ARG1), typeof(ARG2), typeof(ARG3), typeof(ARG4) };
        //-------------------------------------------------------------------
        public abstract bool CanBuild(ARG1 arg1, ARG2 arg2, ARG3 arg3, ARG4 arg4);

        public abstract void Build(ARG1 arg1, ARG2 arg2, ARG3 arg3, ARG4 arg4);
        //-------------------------------------------------------------------
        internal sealed override bool CanBuild(object arg1, object arg2, object arg3, object[] args)
        { return this.CanBuild((ARG1)arg1, (ARG2)arg2, (ARG3)arg3, (ARG4)args[0]); }
        //-------------------------------------------------------------------
        internal sealed override object Build(object arg1, object arg2, object arg3, object[] args)
        {
            // args[0] holds the third extra argument of Build(node, a, b, c), as
            // ConvertContentBuilderArgs puts it there.
            this.Build((ARG1)arg1, (ARG2)arg2, (ARG3)arg3, (ARG4)args[0]);
            return BuildResult.Continue;
        }
        //-------------------------------------------------------------------
        internal sealed override Type ResultType { get { return BuildResultType; } }
        //-------------------------------------------------------------------
        internal sealed override Type[] ArgumentTypes { get { return _argTypes; } }
    }

    /// <summary>
    /// Continue lets the chain go on to the next part; Break ends the Build loop.
    /// </summary>
    public enum BuildResult { Continue, Break };

    /// <summary>
    /// Contract for a context's chain of parts, as handed out by IContentBuilderService.
    /// </summary>
    public interface IBuildChain
    {
        string Context { get; }
        /// <summary>
        /// Runs every fitting part in order; args after the node are matched by runtime type.
        /// </summary>
        void Build(object node, params object[] args);
        /// <summary>
        /// Returns the first fitting part's result, or null if none builds.
        /// </summary>
        object Create(Type resultType, params object[] args);
        Task BuildAsync(object node, params object[] args);
        Task<object> CreateAsync(Type resultType, params object[] args);
        /// <summary>
        /// The parts in the order the chain runs them.
        /// </summary>
        System.Collections.Generic.IEnumerable<IBuildPart> OrderedParts { get; }
    }

    /// <summary>
    /// Представляет часть составного узла, выполняющую обработку
    /// </summary>
    public interface IBuildPart
    {
        /// <summary>
        /// First asked whether the part takes this call; Build runs only after a true answer.
        /// </summary>
        bool CanBuild(object arg1, object arg2, object arg3, object[] args);
        object Build(object arg1, object arg2, object arg3, object[] args);
        Task<object> BuildAsync(object arg1, object arg2, object arg3, object[] args);
        /// <summary>
        /// Type filter used by the chain to cache candidate parts; argsTypes may hold null entries
        /// for null arguments.
        /// </summary>
        bool IsValidArgumentTypes(Type[] argsTypes, Type resultType);
        /// <summary>
        /// Name of the chain this part belongs to; ContentBuilderService groups parts by it.
        /// </summary>
        string Context { get; }
    }

    /// <summary>
    /// Implements IBuildPart explicitly and forwards to internal members, so parts can only be
    /// written by deriving from the typed variants here.
    /// </summary>
    public abstract class ContentBuilder : IBuildPart
    {
        /// <summary>
        /// The result type of every content builder, which GetBuildParts asks for.
        /// </summary>
        internal readonly static Type BuildResultType = typeof(BuildResult);
        //-------------------------------------------------------------------
        public abstract string Context { get; }

        internal abstract bool CanBuild(object arg1, object arg2, object arg3, object[] args);

        internal abstract object Build(object arg1, object arg2, object arg3, object[] args);

        internal virtual Task<object> BuildAsync(object arg1, object arg2, object arg3, object[] args)
        {
            // By default the synchronous Build is queued through Task.Factory.StartNew, so
            // BuildAsync finishes when that Build returns.
            return Task<object>.Factory.StartNew(() => Build(arg1, arg2, arg3, args));
        }
        /// <summary>
        /// A typed variant reports BuildResult here, a Factory reports RESULT.
        /// </summary>
        internal abstract Type ResultType { get; }
        //-------------------------------------------------------------------
        internal abstract Type[] ArgumentTypes { get; }
        //-------------------------------------------------------------------
        bool IBuildPart.CanBuild(object arg1, object arg2, object arg3, object[] args)
        { return this.CanBuild(arg1, arg2, arg3, args); }
        //-------------------------------------------------------------------
        object IBuildPart.Build(object arg1, object arg2, object arg3, object[] args)
        { return this.Build(arg1, arg2, arg3, args); }
        //-------------------------------------------------------------------
        Task<object> IBuildPart.BuildAsync(object arg1, object arg2, object arg3, object[] args)
        { return this.BuildAsync(arg1, arg2, arg3, args); }
        //-------------------------------------------------------------------
        bool IBuildPart.IsValidArgumentTypes(Type[] argsTypes, Type resultType)
        {
            // The part's result type must be assignable to the requested type, so a Factory<X>
            // serves requests for X and X's base types.
            if (!IsCompatibleTypes(resultType, this.ResultType, false))
                return false;

            // A count mismatch means a different call shape, such as a Build with one extra
            // argument against a two-argument part.
            if (argsTypes.Length != this.ArgumentTypes.Length)
                return false;

            // Each declared argument type must accept the runtime type in the same position; the
            // first mismatch rejects the part.
            for (int i = 0; i < argsTypes.Length; i++)
                if (!IsCompatibleTypes(this.ArgumentTypes[i], argsTypes[i], true))
                    return false;
            return true;
        }
        //-------------------------------------------------------------------
        private static bool IsCompatibleTypes(Type targetType, Type sourceType, bool compatibleIfNull)
        {
            // targetType is the type that must accept sourceType: the requested result type, or
            // the part's declared argument type. Only sourceType can be a null taken from a null
            // argument.
            if (targetType == null && sourceType == null)
                return true;

            // Reached when the part's result or declared argument type is null while the other
            // side has a type.
            if (targetType == null)
                return false;

            var targetTypeInfo = targetType.GetTypeInfo();
            // A null argument fits a class, interface or Nullable<T> declared type, but not a
            // plain value type such as int, which could not be cast from null. For the result
            // check compatibleIfNull is false, so a null there never matches.
            if (sourceType == null)
                return compatibleIfNull && (!targetTypeInfo.IsValueType || targetType.Name.StartsWith("Nullable"));

            // Example: a part declaring object accepts a string argument, but a part declaring
            // string rejects an object argument.
            var sourceTypeInfo = sourceType.GetTypeInfo();
            // True when a value of sourceType can be stored in targetType. For an argument, this
            // means the declared type accepts the runtime type.
            return targetTypeInfo.IsAssignableFrom(sourceTypeInfo);
        }
    }


    // ==========================================================================
    public abstract class Factory<RESULT> : ContentBuilder
    {
        /// <summary>
        /// Empty, so this variant only matches Create(type) called with no arguments.
        /// </summary>
        private static readonly Type[] _argTypes = new Type[0];
        //----------------------------------------------------------------------
        public abstract bool CanBuild();
        /// <summary>
        /// The result is boxed to object by the untyped Build and handed back from Create.
        /// </summary>
        public abstract RESULT Build();
        //----------------------------------------------------------------------
        internal sealed override Type[] ArgumentTypes { get { return _argTypes; } }
        //----------------------------------------------------------------------
        internal sealed override Type ResultType { get { return typeof(RESULT); } }
        //----------------------------------------------------------------------
        internal sealed override bool CanBuild(object arg1, object arg2, object arg3, object[] args)
        { return this.CanBuild(); }

        /// <summary>
        /// The untyped slots are ignored, since the type match already required zero arguments.
        /// </summary>
        internal sealed override object Build(object arg1, object arg2, object arg3, object[] args)
        { return this.Build(); }
    }
    // ==========================================================================
    public abstract class Factory<ARG, RESULT> : ContentBuilder
    {
        /// <summary>
        /// ARG is the first Create argument; there is no node in factory calls.
        /// </summary>
        private static readonly Type[] _argTypes = new[] { typeof(ARG) };
        //----------------------------------------------------------------------
        public abstract bool CanBuild(ARG arg);
        public abstract RESULT Build(ARG arg);
        //----------------------------------------------------------------------
        internal sealed override Type[] ArgumentTypes { get { return _argTypes; } }
        //----------------------------------------------------------------------
        internal sealed override Type ResultType { get { return typeof(RESULT); } }
        //----------------------------------------------------------------------
        internal sealed override bool CanBuild(object arg1, object arg2, object arg3, object[] args)
        {
            // The cast sees only values whose runtime type fit ARG, or null for a reference or
            // Nullable ARG.
            return this.CanBuild((ARG)arg1);
        }

        internal sealed override object Build(object arg1, object arg2, object arg3, object[] args)
        {
            // The RESULT value is returned as is, and the chain returns it from Create without any
            // further check.
            return this.Build((ARG)arg1);
        }
    }
    // ==========================================================================
    public abstract class Factory<ARG1, ARG2, RESULT> : ContentBuilder
    {
        /// <summary>
        /// Matches Create(type, a, b) where a and b fit ARG1 and ARG2.
        /// </summary>
        private static readonly Type[] _argTypes = new[] { typeof(ARG1), typeof(ARG2) };
        //----------------------------------------------------------------------
        public abstract bool CanBuild(ARG1 arg1, ARG2 arg2);
        public abstract RESULT Build(ARG1 arg1, ARG2 arg2);
        //----------------------------------------------------------------------
        internal sealed override Type[] ArgumentTypes { get { return _argTypes; } }
        //----------------------------------------------------------------------
        internal sealed override Type ResultType { get { return typeof(RESULT); } }
        //----------------------------------------------------------------------
        internal sealed override bool CanBuild(object arg1, object arg2, object arg3, object[] args)
        {
            // The third slot and the array stay unused here.
            return this.CanBuild((ARG1)arg1, (ARG2)arg2);
        }

        internal sealed override object Build(object arg1, object arg2, object arg3, object[] args)
        {
            // The first part whose CanBuild is true supplies this result.
            return this.Build((ARG1)arg1, (ARG2)arg2);
        }
    }

    // ==========================================================================
    public abstract class Factory<ARG1, ARG2, ARG3, RESULT> : ContentBuilder
    {
        /// <summary>
        /// Uses all three fixed slots; Create with four or more arguments never matches a Factory.
        /// </summary>
        private static readonly Type[] _argTypes = new[] { typeof(ARG1), typeof(ARG2), typeof(ARG3) };
        //----------------------------------------------------------------------
        public abstract bool CanBuild(ARG1 arg1, ARG2 arg2, ARG3 arg3);
        public abstract RESULT Build(ARG1 arg1, ARG2 arg2, ARG3 arg3);
        //----------------------------------------------------------------------
        internal sealed override Type[] ArgumentTypes { get { return _argTypes; } }
        //----------------------------------------------------------------------
        internal sealed override Type ResultType { get { return typeof(RESULT); } }
        //----------------------------------------------------------------------
        internal sealed override bool CanBuild(object arg1, object arg2, object arg3, object[] args)
        {
            // Slots arrive from ConvertFactoryArgs as args[0], args[1] and args[2] of the Create
            // call.
            return this.CanBuild((ARG1)arg1, (ARG2)arg2, (ARG3)arg3);
        }

        internal sealed override object Build(object arg1, object arg2, object arg3, object[] args)
        {
            // The boxed result is passed back unchanged by Create and CreateAsync.
            return this.Build((ARG1)arg1, (ARG2)arg2, (ARG3)arg3);
        }
    }

}
