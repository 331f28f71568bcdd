/*
 * Priority contracts: an object exposes its priority, a priority names its type, the types below
 * and above it, and run-first or run-last flags, and a solver returns a sequence in sorted order.
 */
using System;
using System.Collections.Generic;

namespace SolmeTix.Utils
{
    public interface IPrioritizedObject
    {
        IPriority Priority { get; }
    }

    public interface IPriority
    {
        Type PrioritizedType { get; }
        IEnumerable<Type> LowerPriorityTypes { get; }
        IEnumerable<Type> HigherPriorityTypes { get; }
        bool IsRunsBeforeAll { get; }
        bool IsRunsAfterAll { get; }
    }

    public interface IPrioritySolver
    {
        IEnumerable<T> Sort<T>(IEnumerable<T> sequence);
    }
}
