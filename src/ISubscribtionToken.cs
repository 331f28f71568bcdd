/*
 * Declares a message bus subscription token that knows its message type and calling thread,
 * reports whether it is alive, and invokes its handler.
 */
using System;

namespace SolmeTix
{
    public enum SubscribtionCallingThread { Unspecified, MainThread }

    public interface ISubscribtionToken
    {
        Type MessageType { get; }
        void Invoke(object message);
        bool IsAlive { get; }
        SubscribtionCallingThread CallingThread { get; }
    }
}
