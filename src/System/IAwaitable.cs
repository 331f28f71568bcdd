/*
 * Declares the await pattern as interfaces, so any implementer can be used with await and yields a
 * result of type T.
 */
using System.Runtime.CompilerServices;

namespace System
{
    public interface IAwaitable<T>
    {
        IAwaiter<T> GetAwaiter();
    }

    public interface IAwaiter<T> : INotifyCompletion
    {
        bool IsCompleted { get; }
        T GetResult();
    }
}
