/*
 * Implements the standard dispose pattern for an in-memory message bus: Dispose runs Dispose(true)
 * and suppresses finalization, while the finalizer runs Dispose(false). The base Dispose(bool)
 * does nothing, so cleanup belongs in an override.
 */
using System;
using System.Collections.Generic;

namespace SolmeTix.MessageBus
{
    public class LocalInMemoryMessageBus : IMessageBus
    {
        static readonly ISubscribtionToken[] _emptyTokens = new ISubscribtionToken[0];

        readonly Dictionary<Type, List<ISubscribtionToken>> _subscribers = new Dictionary<Type, List<ISubscribtionToken>>();
        readonly object _lock = new object();

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            // Once Dispose has run, the finalizer is not called, so Dispose(bool) runs only once
            // for this path.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        ~LocalInMemoryMessageBus()
        {
            // false tells overrides that the call comes from the finalizer, not from an explicit
            // Dispose.
            Dispose(false);
        }

        #endregion IDisposable implementation
    }
}
