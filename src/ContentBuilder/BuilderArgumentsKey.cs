/*
 * Builds a value key from the runtime types of an argument array. Two argument lists with the same
 * types in the same positions compare equal and hash alike. The constructor captures the types
 * once, and GetHashCode and Equals read only that array.
 */
using System;

namespace SolmeTix.ContentBuilder
{
    public struct BuilderArgumentsKey : IEquatable<BuilderArgumentsKey>
    {
        private static readonly int _emptyKeyHash;
        private static readonly int[] _hashCodePool;

        /// <summary>
        /// Seeds come from new GUIDs, so hash values can differ between runs.
        /// </summary>
        static BuilderArgumentsKey()
        {
            _emptyKeyHash = Guid.NewGuid().GetHashCode();

            _hashCodePool = new int[10];
            for (int i = 0; i < _hashCodePool.Length; ++i)
            {
                _hashCodePool[i] = Guid.NewGuid().GetHashCode();
            }
        }

        public readonly Type[] _argTypes;

        public BuilderArgumentsKey(object[] args)
        {
            if (args == null)
            {
                _argTypes = null;
                return;
            }

            _argTypes = new Type[args.Length];
            for ( int i = 0; i < args.Length; ++i )
            {
                // A null argument leaves a null slot, which matches only another null in Equals.
                _argTypes[i] = args[i] == null ? null : args[i].GetType();
            }
        }

        public override int GetHashCode()
        {
            if (_argTypes == null)
                return _emptyKeyHash;

            // Starting from the empty-key seed makes an empty array hash the same as a null one,
            // which Equals requires. XOR ignores order, so [int, string] and [string, int] hash
            // alike but are unequal.
            int hashCode = _emptyKeyHash;
            for (int i = 0; i < _argTypes.Length; ++i)
            {
                // A null slot uses a positional seed, so nulls at indexes 0 and 10 share a value.
                hashCode ^= _argTypes[i] == null ?
                    _hashCodePool[i % _hashCodePool.Length] : _argTypes[i].GetHashCode();
            }
            return hashCode;
        }

        public bool Equals(BuilderArgumentsKey other)
        {
            var otherArgs = other._argTypes;
            if (_argTypes == null && otherArgs == null)
                return true;

            // A null array equals an empty one.
            if (_argTypes == null)
                return otherArgs.Length == 0;

            if (otherArgs == null)
                return _argTypes.Length == 0;

            if (_argTypes.Length != otherArgs.Length)
                return false;

            for (int i = 0; i < _argTypes.Length; ++i)
            {
                if (_argTypes[i] != otherArgs[i])
                {
                    return false;
                }
            }
            
            return true;
        }

        public override bool Equals(object obj)
        {
            return (obj is BuilderArgumentsKey) &&
                    this.Equals((BuilderArgumentsKey)obj);
        }
    }
}
