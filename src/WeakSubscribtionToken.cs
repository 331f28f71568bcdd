/*
 * Token that keeps the handler's target only weakly plus its MethodInfo, rebuilding a delegate
 * each time Action is read; static handlers stay alive, and an instance handler dies once its
 * target is collected.
 */
using System;
using System.Reflection;

namespace SolmeTix
{
    class WeakSubscribtionToken<T> : BaseSubscribtionToken<T>
    {
        static readonly Type _delegateType = typeof(Action<T>);
        static readonly Action<T> _nop = Nop;
        readonly WeakReference _weakReference;
        readonly MethodInfo _method;

        static void Nop(T message) {}

        public WeakSubscribtionToken(Action<T> handler, SubscribtionCallingThread callingThread) : base(callingThread)
        {
            _weakReference = new WeakReference(handler.Target);
            _method = handler.GetMethodInfo();
        }

        protected override Action<T> Action
        {
            get 
            {
                if (_method.IsStatic)
                    return (Action<T>)_method.CreateDelegate(_delegateType);
                var target = _weakReference.Target;
                if (target != null)
                    return (Action<T>)_method.CreateDelegate(_delegateType, target);
                // The target can be collected between IsAlive and this read; the no-op then makes
                // Invoke do nothing.
                return _nop;
            }
        }

        public override bool IsAlive
        {
            get{ return _method.IsStatic || _weakReference.IsAlive;}
        }
    }
}
