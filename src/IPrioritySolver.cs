/*
 * Declares a generic sort that returns a sequence ordered by the solver's priority rules.
 */
using System.Collections.Generic;

namespace SolmeTix
{
    public interface IPrioritySolver
    {
        IEnumerable<T> Sort<T>(IEnumerable<T> sequence);
    }
}
