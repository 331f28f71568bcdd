/*
 * Delivers messages in memory to handlers registered for the exact message type, keeping each
 * type's tokens in a list guarded by a reader-writer lock. Publish copies that list under the read
 * lock, invokes handlers outside the lock, and prunes dead weak tokens afterwards under the write
 * lock. SubscribeOn and Unsubscribe change the lists only under the write lock. After Dispose the
 * lock is null, so no other member may be called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SolmeTix.Presentation;

namespace SolmeTix.MessageBus
{
    public class InMemoryMessageBus: IMessageBus
    {
        /// <summary>
        /// Lookup uses message.GetType(), so a handler subscribed for a base class or interface is
        /// not called for a derived message. A null message throws at GetType.
        /// </summary>
        public void Publish(object message)
        {
            var messageType = message.GetType();
            var needCleanup = false;

            // Stays empty when the type has no list, so the loop below does nothing.
            var currentSubscribers = _emptyTokens;

            _lock.EnterReadLock();

            try
            {
                var subscribers = _subscribers.GetOrDefault(messageType);
                if (subscribers != null)
                {
                    // Copying under the read lock lets handlers subscribe or unsubscribe during
                    // delivery. Taking the write lock while this thread still held the read lock
                    // would throw, because ReaderWriterLockSlim does not allow recursion by
                    // default.
                    currentSubscribers = subscribers.ToArray();
                }
            }
            finally
            {
                _lock.ExitReadLock();
            }

            foreach (var subscriber in currentSubscribers)
            {
                // Dead weak tokens are skipped and only flagged here; they are removed after
                // delivery ends.
                if (!subscriber.IsAlive)
                {
                    needCleanup = true;
                    continue;
                }
                
                var callThread = subscriber.CallingThread;
                // MainThread handlers are handed to the dispatcher; every other handler runs
                // directly on the publishing thread.
                if (callThread == SubscribtionCallingThread.MainThread)
                {
                    Dispatcher.RunOnMainThread(() =>
                    {
                        subscriber.Invoke(message);
                    });
                }
                else
                {
                    // An exception from a handler leaves Publish, so later subscribers are not
                    // called and pruning is skipped.
                    subscriber.Invoke(message);
                }
            }

            if (!needCleanup)
            {
                return;
            }

            _lock.EnterWriteLock();

            try
            {
                // The list for this type still exists, because no member removes dictionary
                // entries.
                _subscribers.GetOrDefault(messageType).RemoveAll(x => !x.IsAlive);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public ISubscribtionToken SubscribeOn<MESSAGE>(
            Action<MESSAGE> handler,
            bool keepRefernceAlive,
            SubscribtionCallingThread callingThread)
        {
            var messageType = typeof (MESSAGE);
            var token = CreateSubscribtionToken(handler, keepRefernceAlive, callingThread);

            _lock.EnterWriteLock();

            try
            {
                // Each type gets its list on first subscription, and the list stays in the
                // dictionary even when emptied.
                var existingSubscriptions = _subscribers.GetOrAdd(messageType,
                    key => new List<ISubscribtionToken>());

                // Pruning here keeps lists from growing when weak subscribers die before any
                // publish reaches them.
                existingSubscriptions.RemoveAll(x => !x.IsAlive);

                // There is no duplicate check: subscribing the same handler twice adds two tokens,
                // and it then runs twice per message.
                existingSubscriptions.Add(token);
                return token;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        private static ISubscribtionToken CreateSubscribtionToken<MESSAGE>(
            Action<MESSAGE> @delegate,
            bool keepRefernceAlive,
            SubscribtionCallingThread callingThread)
        {
            // True keeps a strong reference to the handler. False holds its target weakly, so the
            // subscription dies once that object is collected.
            if (keepRefernceAlive)
            {
                return new SubscribtionToken<MESSAGE>(@delegate, callingThread);
            }

            return new WeakSubscribtionToken<MESSAGE>(@delegate, callingThread);
        }

        public void Unsubscribe(ISubscribtionToken token)
        {
            var messageType = token.MessageType;

            _lock.EnterWriteLock();

            try
            {
                var existingSubscribtions = _subscribers.GetOrDefault(messageType);

                if (existingSubscribtions == null)
                {
                    return;
                }

                // Removes only this token if it is present; an unknown token changes nothing apart
                // from the pruning below.
                existingSubscribtions.Remove(token);
                existingSubscribtions.RemoveAll(x => !x.IsAlive);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        private readonly Dictionary<Type, List<ISubscribtionToken>> _subscribers = new Dictionary<Type, List<ISubscribtionToken>>();
        private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        private static readonly ISubscribtionToken[] _emptyTokens =  new ISubscribtionToken[0]; 

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The null check makes repeated Dispose calls harmless, and nulling _lock makes later
            // bus calls fail on the lock.
            if (disposing && _lock != null)
            {
                _lock.Dispose();
                _lock = null;
            }
        }

        ~InMemoryMessageBus()
        {
            //// Finalizer is called when Dispose was not called before.
            //// To be sure that resources are released, dispose without managed type clean-up.
            //// http://msdn.microsoft.com/en-us/library/b1yfkh5e(v=vs.80).aspx
            Dispose(false);
        }
        #endregion IDisposable
    }
}
