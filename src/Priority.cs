using System;
using System.Collections.Generic;

namespace SolmeTix
{
    /// <summary>
    /// Ordering rules of one type, built from its Runs* attributes or by hand.
    /// </summary>
    public class Priority : IPriority
    {
        readonly List<Type> _lowerPriorityTypes = new List<Type>();
        readonly List<Type> _higherPriorityTypes = new List<Type>();

        public Priority(Type prioritizedType)
        {
            PrioritizedType = prioritizedType;
        }

        public Type PrioritizedType { get; }

        public IEnumerable<Type> LowerPriorityTypes => _lowerPriorityTypes;

        public IEnumerable<Type> HigherPriorityTypes => _higherPriorityTypes;

        public bool IsRunsBeforeAll { get; private set; }

        public bool IsRunsAfterAll { get; private set; }

        public void BeforeAll()
        {
            IsRunsBeforeAll = true;
        }

        public void AfterAll()
        {
            IsRunsAfterAll = true;
        }

        /// <summary>
        /// The prioritized type runs before these types.
        /// </summary>
        public void Before(params Type[] types)
        {
            _lowerPriorityTypes.AddRange(types);
        }

        /// <summary>
        /// The prioritized type runs after these types.
        /// </summary>
        public void After(params Type[] types)
        {
            _higherPriorityTypes.AddRange(types);
        }
    }
}
