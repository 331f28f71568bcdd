/*
 * Keeps subscription tokens per exact message type behind a reader-writer lock. Publish copies the
 * token list under the read lock and calls handlers outside it, so a handler may publish,
 * subscribe or unsubscribe without deadlocking. Tokens whose weak target was collected are pruned
 * under the write lock after such a publish, and on every subscribe and unsubscribe. Subscribers
 * to a base class or interface do not receive derived messages.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SolmeTix
{
    public class InMemoryMessageBus : IMessageBus
    {
        readonly Dictionary<Type, List<ISubscribtionToken>> _subscribers = new Dictionary<Type, List<ISubscribtionToken>>();
        ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
        static readonly ISubscribtionToken[] _emptyTokens = Array.Empty<ISubscribtionToken>();

        public void Publish(object message)
        {
            // A null message throws here.
            var messageType = message.GetType();

            var subscribers = _emptyTokens;
            var hasDeadSubscribtions = false;
            _lock.EnterReadLock();
            try
            {
                List<ISubscribtionToken> tokens;
                // Because handlers run on this copy, a token unsubscribed by an earlier handler in
                // the same publish is still invoked.
                if (_subscribers.TryGetValue(messageType, out tokens))
                    subscribers = tokens.ToArray();
            }
            finally
            {
                _lock.ExitReadLock();
            }


            foreach (var subscriber in subscribers)
            {
                if (!subscriber.IsAlive)
                {
                    hasDeadSubscribtions = true;
                    continue;
                }

                // MainThread tokens are queued to the dispatcher; other values run inline on the
                // publishing thread.
                if (subscriber.CallingThread == SubscribtionCallingThread.MainThread)
                    Dispatcher.RunOnMainThread(()=>subscriber.Invoke(message));
                else 
                    subscriber.Invoke(message);
            }

            if (hasDeadSubscribtions)
            {
                _lock.EnterWriteLock();
                try
                {
                    // The key is present because the snapshot came from it and lists are never
                    // removed from the dictionary.
                    _subscribers[messageType].RemoveAll(x=> !x.IsAlive);
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }
        }

        public ISubscribtionToken SubscribeOn<MESSAGE>(Action<MESSAGE> handler, bool keepRefernceAlive, SubscribtionCallingThread callingThread)
        {
            var messageType = typeof(MESSAGE);
            var token = CreateSubscribtionToken(handler, keepRefernceAlive, callingThread);

            _lock.EnterWriteLock();
            try
            {
                var tokens = _subscribers.GetOrAdd(messageType, key=>new List<ISubscribtionToken>());
                // Prunes dead weak tokens before adding, so lists for rarely published types do
                // not keep growing.
                tokens.RemoveAll(x => !x.IsAlive);
                tokens.Add(token);
                return token;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        static ISubscribtionToken CreateSubscribtionToken<MESSAGE>(Action<MESSAGE> @delegate, bool keepRefernceAlive, SubscribtionCallingThread callingThread)
        {
            if (keepRefernceAlive)
                return new SubscribtionToken<MESSAGE>(@delegate, callingThread);
            return new WeakSubscribtionToken<MESSAGE>(@delegate, callingThread);
        }

        public void Unsubscribe(ISubscribtionToken token)
        {
            var messageType = token.MessageType;

            _lock.EnterWriteLock();
            try
            {
                var subscribers = _subscribers.GetOrDefault(messageType);
                if (subscribers == null)
                    return;
                // Remove matches by reference, so only the token SubscribeOn returned removes a
                // subscription; an unknown type returns early.
                subscribers.Remove(token);
                subscribers.RemoveAll(x => !x.IsAlive);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        #region IDispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the lock only when called from Dispose; the null check makes repeated Dispose
        /// calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _lock != null)
            {
                _lock.Dispose();
                _lock = null;
            }
        }

        /// <summary>
        /// Passes false so the finalizer never touches the lock, which may already be finalized.
        /// </summary>
        ~InMemoryMessageBus()
        {
            Dispose(false);
        }

        #endregion
    }
}
