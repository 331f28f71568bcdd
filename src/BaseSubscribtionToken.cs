/*
 * Base for bus subscription tokens: it reports T as the message type, keeps the calling thread
 * given at construction, and routes Invoke to the Action each subclass supplies.
 */
using System;

namespace SolmeTix
{
    abstract class BaseSubscribtionToken<T> : ISubscribtionToken
    {
        readonly SubscribtionCallingThread _callingThread;
        protected abstract Action<T> Action { get; }
        public abstract bool IsAlive { get; }

        public BaseSubscribtionToken(SubscribtionCallingThread callingThread)
        {
            _callingThread = callingThread;
        }

        public Type MessageType
        {
            get{ return typeof (T); }
        }

        public void Invoke(object message)
        {
            // A message that is not a T throws InvalidCastException here.
            Action((T)message);
        }

        public SubscribtionCallingThread CallingThread
        {
            get{ return _callingThread; }
        }
    }
}
