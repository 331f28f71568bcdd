/*
 * Contract for an object exposing GetAwaiter that returns an INotifyCompletion.
 */
using System.Runtime.CompilerServices;

namespace SolmeTix
{
    public interface IAwaitable
    {
        INotifyCompletion GetAwaiter();
    }
}
