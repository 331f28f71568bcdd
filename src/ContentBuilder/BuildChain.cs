/*
 * Keeps an ordered list of build parts and, on each call, runs the ones whose declared argument
 * and result types fit the runtime types of the call. Build and BuildAsync treat the first value
 * as a node and run every matching part that accepts the call, in order, until one returns Break.
 * Create and CreateAsync return the result of the first matching part that accepts the call. The
 * type match is cached per node type or requested result type and per arguments key, so type
 * checks run once per key. The call arguments are then split into three fixed slots plus an array
 * of the rest.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SolmeTix.Utils;

namespace SolmeTix.ContentBuilder
{

    public sealed class BuildChain : IBuildChain
    {
        /// <summary>
        /// Name of the chain; the chain does not use it to pick parts.
        /// </summary>
        private readonly string _context;
        /// <summary>
        /// Fixed at construction; every lookup walks it in this order, so the order decides which
        /// part runs first and which factory wins.
        /// </summary>
        private readonly List<IBuildPart> _parts;

        public BuildChain(string context, IEnumerable<IBuildPart> parts) : this(context, parts, false) { }
        /// <summary>
        /// Cache for Build calls: node runtime type (or _nullNodeKey) maps to an arguments key,
        /// which maps to the parts whose types fit.
        /// </summary>
        private readonly ConcurrentDictionary<object, ConcurrentDictionary<BuilderArgumentsKey, IBuildPart[]>> _contentBuilderMap = new ConcurrentDictionary<object, ConcurrentDictionary<BuilderArgumentsKey, IBuildPart[]>>();
        /// <summary>
        /// Cache for Create calls: requested result type maps to an arguments key, which maps to
        /// the fitting parts.
        /// </summary>
        private readonly ConcurrentDictionary<object, ConcurrentDictionary<BuilderArgumentsKey, IBuildPart[]>> _factoryMap = new ConcurrentDictionary<object, ConcurrentDictionary<BuilderArgumentsKey, IBuildPart[]>>();
        //-----------------------------------------------------------------------
        public BuildChain(string context, IEnumerable<IBuildPart> parts, bool ordered)
        {
            this._context = context;
            // With ordered set, the caller has already sorted the parts, as ContentBuilderService
            // does, so the priority solver is not run again.
            if (ordered)
            {
                this._parts = new List<IBuildPart>(parts);
                return;
            }

            var prioritySolver = Service<IPrioritySolver>.GetInstance();
            this._parts = prioritySolver.Sort(parts).ToList();
        }
        private static readonly BuilderArgumentsKey _emptyArgsKey = new BuilderArgumentsKey();
        /// <summary>
        /// Stands in for a null node, because a ConcurrentDictionary rejects null keys.
        /// </summary>
        private static readonly object _nullNodeKey = new object();
        private static readonly object[] _emptyArgs = new object[0];
        /// <summary>
        /// Stored when nothing matches, so a cached "no parts" is told apart from the null that
        /// GetOrDefault gives for a missing entry and the scan is not repeated.
        /// </summary>
        private static readonly IBuildPart[] _emptyParts = new IBuildPart[0];
        //-----------------------------------------------------------------------
        public string Context { get { return this._context; } }
        //-----------------------------------------------------------------------
        public void Build(object node, params object[] args)
        {
            // Looked up with the whole argument list, because the node's type and every argument's
            // type take part in the match.
            var parts = this.GetBuildParts(node, args);
            object arg1, arg2;
            // Example: Build(n, a, b, c, d) leaves arg1 = a, arg2 = b and args = [c, d], and each
            // part is then called as (n, a, b, [c, d]).
            args = ConvertContentBuilderArgs(args, out arg1, out arg2);
            foreach (var part in parts)
            {
                if (part.CanBuild(node, arg1, arg2, args))
                {
                    var value = part.Build(node, arg1, arg2, args);
                    // Unboxes the part's result; a part that returns Break stops the later parts,
                    // and CanBuild false only skips that part.
                    if ((BuildResult)value == BuildResult.Break)
                        break;
                }
            }
        }
        //-----------------------------------------------------------------------
        public async Task BuildAsync(object node, params object[] args)
        {
            var parts = this.GetBuildParts(node, args);
            object arg1, arg2;
            args = ConvertContentBuilderArgs(args, out arg1, out arg2);
            foreach (var part in parts)
            {
                if (part.CanBuild(node, arg1, arg2, args))
                {
                    var value = await part.BuildAsync(node, arg1, arg2, args);
                    if ((BuildResult)value == BuildResult.Break)
                        break;
                }
            }
        }
        //-----------------------------------------------------------------------
        public object Create(Type resultType, params object[] args)
        {
            var parts = this.GetFactoryParts(resultType, args);
            object arg1, arg2, arg3;
            args = ConvertFactoryArgs(args, out arg1, out arg2, out arg3);
            foreach (var part in parts)
            { 
                // Only the first part that accepts the call builds; later parts are not asked.
                if (part.CanBuild(arg1, arg2, arg3, args))
                     return part.Build(arg1, arg2, arg3, args);
            }
            // Null when no part fits the types or when every part declines.
            return null;
        }
        //-----------------------------------------------------------------------
        public async Task<object> CreateAsync(Type resultType, params object[] args)
        {
            var parts = this.GetFactoryParts(resultType, args);
            object arg1, arg2, arg3;
            args = ConvertFactoryArgs(args, out arg1, out arg2, out arg3);
            foreach (var part in parts)
            {
                if (part.CanBuild(arg1, arg2, arg3, args))
                    return await part.BuildAsync(arg1, arg2, arg3, args);
            }
            return null;
        }
        //-----------------------------------------------------------------------
        public IEnumerable<IBuildPart> OrderedParts { get { return this._parts.ToArray(); } }
        //-----------------------------------------------------------------------
        private IBuildPart[] GetFactoryParts(Type resultType, object[] args)
        {
            // The matching below uses only the types of args. The cached array is filled from the
            // args seen the first time this key is met.
            var argsKey = args.Length == 0 ? _emptyArgsKey : new BuilderArgumentsKey(args);
            var map = this._factoryMap.GetOrDefault(resultType);
            if (map == null)
            {
                // Checked again under the lock so that two threads filling the same result type
                // share one map. Reads take no lock, so the maps are concurrent ones.
                lock (this._factoryMap)
                {
                    map = this._factoryMap.GetOrDefault(resultType);
                    if (map == null)
                    {
                        map = new ConcurrentDictionary<BuilderArgumentsKey, IBuildPart[]>();
                        this._factoryMap.TryAdd(resultType, map);
                    }
                }
            }

            var result = map.GetOrDefault(argsKey);
            if (result == null)
            {
                lock (map)
                {
                    result = map.GetOrDefault(argsKey);
                    if (result == null)
                    {
                        var matchingParts = new List<IBuildPart>();
                        foreach (var part in this._parts)
                        {
                            // A null argument gives a null type; IsValidArgumentTypes accepts that
                            // only for a reference or Nullable declared type.
                            var argTypes = new Type[args.Length];
                            for (int i = 0; i < args.Length; i++)
                                argTypes[i] = args[i] == null ? null : args[i].GetType();
                            if (part.IsValidArgumentTypes(argTypes, resultType))
                                matchingParts.Add(part);
                        }
                        result = matchingParts.Count > 0 ? matchingParts.ToArray() : _emptyParts;
                        // Added while holding the map's lock, so each key is scanned once even
                        // when several threads miss at the same time.
                        map.TryAdd(argsKey, result);
                    }
                }
            }
            return result;
        }
        //-----------------------------------------------------------------------
        private IBuildPart[] GetBuildParts(object node, object[] args)
        {
            var key = node == null ? _nullNodeKey : node.GetType();
            // A null args array is keyed like an empty one.
            var argsKey = args == null || args.Length == 0 ? _emptyArgsKey : new BuilderArgumentsKey(args);
            var map = this._contentBuilderMap.GetOrDefault(key);
            if (map == null)
            {
                lock (this._contentBuilderMap)
                {
                    map = this._contentBuilderMap.GetOrDefault(key);
                    if (map == null)
                    {
                        map = new ConcurrentDictionary<BuilderArgumentsKey, IBuildPart[]>();
                        this._contentBuilderMap.TryAdd(key, map);
                    }
                }
            }

            var result = map.GetOrDefault(argsKey);
            if (result == null)
            {
                lock (map)
                {
                    result = map.GetOrDefault(argsKey);
                    if (result == null)
                    {
                        var matchingParts = new List<IBuildPart>();
                        foreach (var part in this._parts)
                        {
                            // One slot more than args, because the node is matched as the first
                            // declared argument.
                            var argTypes = new Type[args.Length + 1];
                            argTypes[0] = node == null ? null : node.GetType();
                            for (int i = 0; i < args.Length; i++)
                                argTypes[i + 1] = args[i] == null ? null : args[i].GetType();
                            // Only parts whose result type fits BuildResult, which is the content
                            // builders, can match here.
                            if (part.IsValidArgumentTypes(argTypes, ContentBuilder.BuildResultType))
                                matchingParts.Add(part);
                        }
                        result = matchingParts.Count > 0 ? matchingParts.ToArray() : _emptyParts;
                        map.TryAdd(argsKey, result);
                    }
                }
            }
            return result;
        }
        //-----------------------------------------------------------------------
        private static object[] ConvertContentBuilderArgs(object[] args, out object arg1, out object arg2)
        {
            // Splits a Build call's extra arguments: the node already holds the first slot of
            // IBuildPart, so only two more fixed slots are left.
            if (args.Length == 0)
            {
                arg1 = arg2 = null;
                return _emptyArgs;
            }
            if (args.Length == 1)
            {
                arg1 = args[0];
                arg2 = null;
                return _emptyArgs;
            }
            if (args.Length == 2)
            {
                arg1 = args[0];
                arg2 = args[1];
                return _emptyArgs;
            }

            // Four or more arguments: for [a, b, c, d], arg1 = a, arg2 = b and a new array [c, d]
            // is returned.
            arg1 = args[0];
            arg2 = args[1];
            var result = new object[args.Length - 2];
            Array.Copy(args, 2, result, 0, args.Length - 2);
            return result;
        }
        //-----------------------------------------------------------------------
        private static object[] ConvertFactoryArgs(object[] args, out object arg1, out object arg2, out object arg3)
        {
            // Splits Create arguments into three fixed slots. No node is involved, so args[0] goes
            // straight to arg1.
            if (args.Length == 0)
            {
                arg1 = arg2 = arg3 = null;
                return _emptyArgs;
            }
            if (args.Length == 1)
            {
                arg1 = args[0];
                arg2 = arg3 = null;
                return _emptyArgs;
            }
            if (args.Length == 2)
            {
                arg1 = args[0];
                arg2 = args[1];
                arg3 = null;
                return _emptyArgs;
            }
            if (args.Length == 3)
            {
                arg1 = args[0];
                arg2 = args[1];
                arg3 = args[2];
                return _emptyArgs;
            }

            // For [a, b, c, d, e], the slots get a, b, c and the returned array is [d, e]; up to
            // three arguments share the empty array.
            arg1 = args[0];
            arg2 = args[1];
            arg3 = args[2];
            var result = new object[args.Length - 3];
            Array.Copy(args, 3, result, 0, args.Length - 3);
            return result;
        }
    }

}
