using System;
using System.Collections.Generic;

namespace SolmeTix
{
    /// <summary>
    /// Ordering rules for one type, given as lists of types it must precede or follow.
    /// </summary>
    public interface IPriority
    {
        /// <summary>
        /// Type which priority represents.
        /// </summary>
        Type PrioritizedType { get; }

        /// <summary>
        /// Return list of service types priorities of which are less than PrioritizedType. (child -> parent)
        /// </summary>
        IEnumerable<Type> LowerPriorityTypes { get; }

        /// <summary>
        /// Return list of service types priorities of which are greater than PrioritizedType.
        /// </summary>
        IEnumerable<Type> HigherPriorityTypes { get; }

        /// <summary>
        /// Returns true if service of type PrioritizedType has absolute priority (queued or disposed before other services)
        /// </summary>
        bool IsRunsBeforeAll { get; }

        /// <summary>
        /// Returns true if service of type PrioritizedType has negative priority (queued or disposed after other services)
        /// </summary>
        bool IsRunsAfterAll { get; }
    }
}
