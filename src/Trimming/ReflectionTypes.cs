using System;
using System.Collections.Generic;
using System.Reflection;

namespace SolmeTix.Trimming
{
    /// <summary>
    /// Types that generated module initializers register for reflection, per assembly.
    /// </summary>
    public static class ReflectionTypes
    {
        static readonly Dictionary<Assembly, List<Type>> _types = new Dictionary<Assembly, List<Type>>();

        public static void Register(Type type)
        {
            lock (_types)
                _types.GetOrAdd(type.Assembly, x => new List<Type>()).Add(type);
        }

        /// <summary>
        /// The type to reflect over in place of the given one; registered types are kept as they
        /// are, so this is the type itself.
        /// </summary>
        public static Type Get(Type type)
        {
            return type;
        }

        /// <summary>
        /// The registered types of the assembly, or all its types when it has no generated
        /// registration of its own.
        /// </summary>
        public static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            lock (_types)
            {
                if (_types.TryGetValue(assembly, out var types))
                    return types.ToArray();
            }

            return assembly.GetTypes();
        }
    }
}
