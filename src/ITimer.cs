/*
 * Declares a disposable timer that exposes its period and a state object.
 */
using System;

namespace SolmeTix
{
    public interface ITimer : IDisposable
    {
        int Period { get; }
        object State { get; }
    }
}
