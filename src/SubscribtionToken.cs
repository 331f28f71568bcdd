/*
 * Token that holds its handler strongly; IsAlive is always true, so the bus drops it only through
 * Unsubscribe.
 */
using System;

namespace SolmeTix
{
    class SubscribtionToken<T> : BaseSubscribtionToken<T>
    {
        readonly Action<T> _handler;

        public SubscribtionToken(Action<T> handler, SubscribtionCallingThread callingThread) : base(callingThread)
        {
            _handler = handler;
        }

        protected override Action<T> Action
        {
            get{return _handler;}
        }

        public override bool IsAlive
        {
            get{ return true; }
        }
    }
}
