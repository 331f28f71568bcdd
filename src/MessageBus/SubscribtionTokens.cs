/*
 * Two subscription tokens for the bus. One holds the handler delegate strongly and is always
 * alive. The other keeps the handler's target only through a WeakReference, along with its
 * MethodInfo, and rebuilds the delegate each time Action is read.
 */
using System;
using System.Reflection;

namespace SolmeTix.MessageBus
{
    internal class SubscribtionToken<T> : BaseSubscribtionToken<T>
    {
        private readonly Action<T> _handler;
        public SubscribtionToken(Action<T> handler, SubscribtionCallingThread callingThread)
            :base(callingThread)
        {
            _handler = handler;
        }

        protected override Action<T> Action
        {
            get { return _handler; }
        }

        public override bool IsAlive { get { return true; } }
    }

    internal class WeakSubscribtionToken<T> : BaseSubscribtionToken<T>
    {
        private static readonly Type _delegateType = typeof(Action<T>);
        private readonly WeakReference _weakReference;
        private readonly MethodInfo _method;

        private static readonly Action<T> _nop = Nop;

        public WeakSubscribtionToken(Action<T> handler, SubscribtionCallingThread callingThread)
            :base(callingThread)
        {
            // Only the target is held weakly, so this token by itself does not keep a subscriber
            // object reachable.
            _weakReference = new WeakReference(handler.Target);
            _method = handler.GetMethodInfo();
        }

        protected override Action<T> Action
        {
            get
            {
                // Static methods have no target to lose, so they are always rebuilt and always
                // count as alive.
                if (_method.IsStatic)
                {
                    return (Action<T>)_method.CreateDelegate(_delegateType);
                }

                var target = _weakReference.Target;

                if (target != null)
                {
                    return (Action<T>)_method.CreateDelegate(_delegateType, target);
                }

                // Once the target is collected, a no-op handler is returned instead of null, so a
                // call through Action does nothing.
                return _nop;
            }
        }

        public override bool IsAlive { get { return _method.IsStatic || _weakReference.IsAlive; } }

        private static void Nop(T message)
        {
        }
    }
}
