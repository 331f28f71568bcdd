/*
 * Same per-type token registry and publish flow as the reader-writer bus, but guarded by a plain
 * monitor lock. The token list is copied inside the lock and handlers run outside it, so a handler
 * can publish or subscribe re-entrantly. Dead weak tokens are pruned after a publish that met one
 * and on every subscribe and unsubscribe.
 */
using System;
using System.Collections.Generic;

namespace SolmeTix
{
    public class LocalInMemoryMessageBus : IMessageBus
    {
        readonly Dictionary<Type, List<ISubscribtionToken>> _subscribers = new Dictionary<Type, List<ISubscribtionToken>>();
        readonly Object _lock = new Object();
        static readonly ISubscribtionToken[] _emptyTokens = Array.Empty<ISubscribtionToken>();

        public void Publish(object message)
        {
            var messageType = message.GetType();

            // Stays the shared empty array when nothing has subscribed to this exact runtime type.
            var subscribers = _emptyTokens;
            var hasDeadSubscribtions = false;
            lock (_lock)
            {
                List<ISubscribtionToken> tokens;
                if (_subscribers.TryGetValue(messageType, out tokens))
                    subscribers = tokens.ToArray();
            }


            foreach (var subscriber in subscribers)
            {
                if (!subscriber.IsAlive)
                {
                    hasDeadSubscribtions = true;
                    continue;
                }

                // Main-thread tokens go through the dispatcher; all others run synchronously
                // before Publish returns.
                if (subscriber.CallingThread == SubscribtionCallingThread.MainThread)
                    Dispatcher.RunOnMainThread(()=>subscriber.Invoke(message));
                else 
                    subscriber.Invoke(message);
            }

            if (hasDeadSubscribtions)
            {
                lock (_lock)
                {
                    // The list exists since the snapshot was taken from it and entries are never
                    // removed.
                    _subscribers[messageType].RemoveAll(x => !x.IsAlive);
                }
            }
        }

        public ISubscribtionToken SubscribeOn<MESSAGE>(Action<MESSAGE> handler, bool keepRefernceAlive, SubscribtionCallingThread callingThread)
        {
            var messageType = typeof(MESSAGE);
            var token = CreateSubscribtionToken(handler, keepRefernceAlive, callingThread);

            lock (_lock)
            {
                var tokens = _subscribers.GetOrAdd(messageType, key=>new List<ISubscribtionToken>());
                // Prunes collected weak subscribers before adding the new token.
                tokens.RemoveAll(x => !x.IsAlive);
                tokens.Add(token);
                return token;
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

            lock (_lock)
            {
                var subscribers = _subscribers.GetOrDefault(messageType);
                if (subscribers == null)
                    return;
                // Reference match on the token SubscribeOn returned; a token for an unknown type
                // returns early.
                subscribers.Remove(token);
                subscribers.RemoveAll(x => !x.IsAlive);
            }
        }

        #region IDispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Holds no disposable resource, so there is nothing to release for either caller.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
        ~LocalInMemoryMessageBus()
        {
            Dispose(false);
        }

        #endregion
    }
}
