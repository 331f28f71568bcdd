/*
 * Declares a check for being on the main thread and a way to queue an action onto it.
 */
using System;

namespace SolmeTix
{
    public interface IMainThreadDispatcher
    {
        bool IsMainThread { get; }
        void BeginInvoke(Action action);
    }
}
