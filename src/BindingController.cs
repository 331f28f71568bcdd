/*
 * Ties a view and a frame to subscriptions that must be undone later. IBindingController.Bind
 * stores the view weakly along with the frame, then runs the subclass Bind either inline or as a
 * task. The Subscribe helpers attach handlers and queue the matching detach through RunWhenUnbind.
 * IBindingController.Unbind cancels both token sources, calls the virtual Unbind, then runs the
 * queued detach actions newest first. Once the view reference is cleared, RunWhenUnbind runs
 * actions at once, so an async bind that finishes late cannot leave handlers attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using SolmeTix;
using SolmeTix.Trimming;

namespace SolmeTix
{
    public abstract class BindingController<VIEW, FRAME> : IBindingController<VIEW, FRAME>
        where VIEW : class
    {
        /// <summary>
        /// Detach actions queued by RunWhenUnbind; null until the first one is added, and reset to
        /// null after unbind runs them.
        /// </summary>
        List<Action> _unbindActions;
        /// <summary>
        /// Guards _unbindActions and the clearing of _view, since RunWhenUnbind may be called from
        /// the async bind task.
        /// </summary>
        readonly object _unbindActionsLock = new object();
        /// <summary>
        /// Set for the duration of Unbind so a nested call from a cleanup action returns at once.
        /// </summary>
        bool _unbinding;
        /// <summary>
        /// Weak so the controller does not keep the view alive; null both before Bind and after
        /// Unbind.
        /// </summary>
        WeakReference _view;
        /// <summary>
        /// Source behind CTS, Token and Cancelled; it is assigned only by RecreateToken and
        /// cancelled on unbind.
        /// </summary>
        CancellationTokenSource _cts;
        /// <summary>
        /// Cancels the task that runs Bind when NeedAsyncBind is true.
        /// </summary>
        CancellationTokenSource _internalCts;

        /// <summary>
        /// With NeedAsyncBind this runs on a thread-pool thread through TaskScheduler.Default, not
        /// on the caller's thread.
        /// </summary>
        protected abstract void Bind();

        /// <summary>
        /// When true, Bind is started as a task instead of being called inline.
        /// </summary>
        protected virtual bool NeedAsyncBind
        {
            get
            {
                return false;
            }
        }

        public bool IsBinded
        {
            get
            { 
                // This turns false once the view is collected; unbind still runs the cleanup
                // actions.
                return View != null;
            }
        }

        /// <summary>
        /// Runs at unbind after both token sources are cancelled and before the queued detach
        /// actions.
        /// </summary>
        protected virtual void Unbind()
        {
        }

        /// <summary>
        /// Null before Bind, after Unbind, or once the weakly held view has been collected.
        /// </summary>
        public VIEW View
        { 
            get
            {
                if (_view != null)
                    return (VIEW)_view.Target;
                return null;
            }
        }

        public FRAME Frame 
        {
            get; 
            private set; 
        }

        /// <summary>
        /// The value an inline bind returns to the caller of IBindingController.Bind.
        /// </summary>
        protected virtual bool NeedUnbind
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Read after View and Frame are stored, so an override can inspect both; false stops the
        /// bind.
        /// </summary>
        protected virtual bool CanBind
        {
            get  
            {
                return true;
            }
        }

        #region IBindingController implementation

        /// <summary>
        /// Returns false when view or frame is not of the expected type (null included) or CanBind
        /// refuses, true once an async bind is scheduled, and NeedUnbind after an inline bind.
        /// </summary>
        bool IBindingController.Bind(object view, object frame)
        {
            if (!(view is VIEW))
                return false;
            
            if (!(frame is FRAME))
                return false;
            
            // Stored before CanBind is read; if CanBind then refuses, _view stays set, so a later
            // Unbind still runs.
            _view = new WeakReference(view);

            Frame = (FRAME)frame;
            if (!CanBind)
                return false;
            
            if (NeedAsyncBind)
            {
                // Replaced before each async bind; Unbind cancels whichever source is current.
                _internalCts = _internalCts.Recreate();

                // WithBlockingCancellation and OnFaultOnUI are attached to the task started here;
                // a fault is handed to OnBindTaskFault.
                Task.Factory.StartNew(
                    Bind, 
                    _internalCts.Token, 
                    TaskCreationOptions.PreferFairness, 
                    TaskScheduler.Default)
                    .WithBlockingCancellation(_internalCts.Token)
                    .OnFaultOnUI(OnBindTaskFault);
                // Returns without waiting for Bind to finish, regardless of NeedUnbind.
                return true;
            }

            Bind();
            return NeedUnbind;            
        }

        /// <summary>
        /// The default logs a message and rethrows the task's exception.
        /// </summary>
        protected virtual void OnBindTaskFault(Exception ex)
        {
            Log.Message("You should override OnBindTaskFault in your async controller to prevent application crashing");
            throw ex;
        }

        /// <summary>
        /// Does nothing if never bound or already unbound (_view null), or when re-entered from its
        /// own cleanup.
        /// </summary>
        void IBindingController.Unbind()
        {
            if (_view == null)
                return;
            if (_unbinding)
                return;

            _unbinding = true;

            // Cancelled first so an async Bind or token-driven work sees cancellation before its
            // handlers are detached.
            _cts?.CancelSafety();
            _internalCts?.CancelSafety();
            
            try
            {
                Unbind ();

                // Held while the actions run, so an async bind adds its actions before or after.
                lock (_unbindActionsLock)
                {
                    if (_unbindActions != null)
                    {
                        // Runs newest first, so a detach that depends on an earlier subscription
                        // runs before that one is undone. Example: actions A, B, C queued in that
                        // order run as C, B, A.
                        for(int i = _unbindActions.Count - 1; i >=0 ; i--) 				
                            _unbindActions[i].Invoke();
                        _unbindActions = null;
                    }

                    // Cleared under the lock so a RunWhenUnbind that arrives afterwards runs its
                    // action at once instead of queuing it where nothing would run it.
                    _view.Target = null;
                    _view = null;
                }
            }
            finally 
            {
                // Reset even if a cleanup action throws, so the controller can be bound and
                // unbound again.
                _unbinding = false;
            }
        }

        #endregion

        /// <summary>
        /// Safe from an async bind's thread. After unbind the action runs at once.
        /// </summary>
        public void RunWhenUnbind(Action unbindAction)
        {
            // Queues only while _view is set; before the first Bind the action also runs at once,
            // on the calling thread and outside the lock.
            lock (_unbindActionsLock)
            {
                if (_view != null)
                {
                    if (_unbindActions == null)
                        _unbindActions = new List<Action> ();

                    _unbindActions.Add (unbindAction);
                    return;
                }
            }

            unbindAction();
        }

        /// <summary>
        /// Unlike most Subscribe helpers, null arguments here throw instead of being ignored.
        /// </summary>
        public void SubscribeOnItemPropertyChanged(INotifyCollectionChanged collection, PropertyChangedEventHandler itemChangedEventHandler)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");
            
            if (itemChangedEventHandler == null)
                throw new ArgumentNullException("itemChangedEventHandler");
            
            // The observer's Unbind is queued, so it is detached when the controller unbinds.
            var observer = new CollectionObserver(collection, itemChangedEventHandler);
            RunWhenUnbind(observer.Unbind);
        }

         public void SubscribeOnItemPropertyChanged(INotifyPropertyChanged collectionOwner, 
                                                   Func<INotifyCollectionChanged> getCollection, 
                                                   PropertyChangedEventHandler itemChangedEventHandler)
        {
            if (collectionOwner == null)
                throw new ArgumentNullException("collectionOwner");
            if (getCollection == null)
                throw new ArgumentNullException("getCollection");
            if (itemChangedEventHandler == null)
                throw new ArgumentNullException("itemChangedEventHandler");
            
            var observer = new DataSourceObserver(collectionOwner, getCollection, itemChangedEventHandler);
            RunWhenUnbind(observer.Unbind);
        }
            
        public void SubscribeOnPropertyChanged(INotifyPropertyChanged obj, Action<string> handler)
        {
            // A null source is ignored and nothing is queued.
            if (obj == null)
                return;

            // Kept in a local so the very same delegate instance is removed at unbind; a fresh
            // lambda would not match it.
            PropertyChangedEventHandler onPropertyChanged = (sender, args) => handler(args.PropertyName);
            obj.PropertyChanged += onPropertyChanged;
            RunWhenUnbind(() => obj.PropertyChanged -= onPropertyChanged);
        }

        /// <summary>
        /// Finds the event by name on the runtime type of objectWithEvent; AddEventHandler accepts
        /// handler only if it has that event's delegate type.
        /// </summary>
        public  void SubscribeOnEvent(object objectWithEvent, string eventName, Delegate handler)
        {
            var objectType = ReflectionTypes.Get(objectWithEvent.GetType());
            var eventInfo = objectType.GetEvent(eventName);
            eventInfo.AddEventHandler(objectWithEvent, handler);
            RunWhenUnbind(() => eventInfo.RemoveEventHandler(objectWithEvent, handler));
        }

        public void SubscribeOnPropertyChanged(INotifyPropertyChanged obj, string propertyName, Action handler)
        {
            if (obj == null)
                return;

            PropertyChangedEventHandler onPropertyChanged = (sender, args) =>
            {
                // Plain string equality, so a null or empty PropertyName, which by convention
                // means all properties, does not trigger handler.
                if (args.PropertyName == propertyName)
                    handler();
            };
            obj.PropertyChanged += onPropertyChanged;
            RunWhenUnbind(() => obj.PropertyChanged -= onPropertyChanged);
        }

        /// <summary>
        /// Shorthand for the "Value" property name.
        /// </summary>
        public void SubscribeOnValueChanged(INotifyPropertyChanged obj, Action handler)
        {
            SubscribeOnPropertyChanged(obj, "Value", handler);
        }

        /// <summary>
        /// A null collection is ignored; handler receives no event details.
        /// </summary>
        public  void SubscribeOnCollectionChanged(INotifyCollectionChanged collection, Action handler)
        {
            if (collection == null)
                return;

            NotifyCollectionChangedEventHandler onCollectionChanged = (sender, args) => handler();
            collection.CollectionChanged += onCollectionChanged;
            RunWhenUnbind(() => collection.CollectionChanged -= onCollectionChanged);
        }

        public  void SubscribeOnCollectionChanged(INotifyCollectionChanged collection, Action<NotifyCollectionChangedEventArgs> handler)
        {
            if (collection == null)
                return;

            NotifyCollectionChangedEventHandler onCollectionChanged = (sender, args) => handler(args);
            collection.CollectionChanged += onCollectionChanged;
            RunWhenUnbind(() => collection.CollectionChanged -= onCollectionChanged);
        }

        /// <summary>
        /// handler is not called for the initial collection, only on its changes and on each
        /// DataSource replacement; a null provider is ignored.
        /// </summary>
        public void SubscribeOnDataSourceChanged(IDataSourceProvider dataSourceProvider, Action handler)
        {
            if (dataSourceProvider == null)
                return;

            NotifyCollectionChangedEventHandler onCollectionChanged = (sender, args) => handler();

            // collection is shared by the closures below and replaced when DataSource changes, so
            // the detach at unbind hits whichever collection is current. Example: A is replaced by
            // B; A is unhooked, B hooked, handler runs, and unbind later detaches from B.
            var collection = dataSourceProvider.DataSource as INotifyCollectionChanged;
            if (collection != null)
                collection.CollectionChanged += onCollectionChanged;

            RunWhenUnbind(() =>
            {
                if (collection != null)
                    collection.CollectionChanged -= onCollectionChanged;
            });

            // Without property change notifications only the first DataSource is watched.
            var observableProvider = dataSourceProvider as INotifyPropertyChanged;
            if (observableProvider == null)
                return;

            PropertyChangedEventHandler onPropertyChanged = (sender, args) =>
            {
                // Matches only the exact name "DataSource".
                if (args.PropertyName == "DataSource")
                {
                    if (collection != null)
                        collection.CollectionChanged -= onCollectionChanged;
                    
                    collection = dataSourceProvider.DataSource as INotifyCollectionChanged;
                    if (collection != null)
                        collection.CollectionChanged += onCollectionChanged;
                    handler();
                }
            };

            observableProvider.PropertyChanged += onPropertyChanged;
            RunWhenUnbind(() => observableProvider.PropertyChanged -= onPropertyChanged);
        }

        public  void SubscribeOnDataSourceChanged(IDataSourceProvider dataSourceProvider, Action<NotifyCollectionChangedEventArgs> handler)
        {
            if (dataSourceProvider == null)
                return;

            NotifyCollectionChangedEventHandler onCollectionChanged = (sender, args) => handler(args);

            var collection = dataSourceProvider.DataSource as INotifyCollectionChanged;
            if (collection != null)
                collection.CollectionChanged += onCollectionChanged;

            RunWhenUnbind(() =>
                {
                    if (collection != null)
                        collection.CollectionChanged -= onCollectionChanged;
                });

            var observableProvider = dataSourceProvider as INotifyPropertyChanged;
            if (observableProvider == null)
                return;

            PropertyChangedEventHandler onPropertyChanged = (sender, args) =>
            {
                if (args.PropertyName == "DataSource")
                {
                    if (collection != null)
                        collection.CollectionChanged -= onCollectionChanged;
                    collection = dataSourceProvider.DataSource as INotifyCollectionChanged;
                    if (collection != null)
                        collection.CollectionChanged += onCollectionChanged;
                    // A replaced DataSource is reported as a Reset, since there is no item-level
                    // change to describe.
                    handler(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            };

            observableProvider.PropertyChanged += onPropertyChanged;
            RunWhenUnbind(() => observableProvider.PropertyChanged -= onPropertyChanged);
        }

        /// <summary>
        /// Delivered on the main thread and held strongly; the token is unsubscribed at unbind.
        /// </summary>
        public void SubscribeOn<EVENT>(Action<EVENT> handler)
        {
            var bus = Service<IMessageBus>.GetInstance();
            var token = bus.SubscribeOn<EVENT>(handler, true, SubscribtionCallingThread.MainThread);
            RunWhenUnbind(() => bus.Unsubscribe(token));
        }

        public  void SubscribeOn<EVENT>(Action handler)
        {
            var bus = Service<IMessageBus>.GetInstance();
            // This wrapper lambda is referenced only by the token, so holding it strongly (true)
            // keeps it alive until unbind.
            var token = bus.SubscribeOn<EVENT>(x => handler(), true, SubscribtionCallingThread.MainThread);
            RunWhenUnbind(() => bus.Unsubscribe(token));
        }

        /// <summary>
        /// Resolves the bus on every call and publishes without checking whether the controller is
        /// bound.
        /// </summary>
        public void Publish(object message)
        {
            Service<IMessageBus>.GetInstance().Publish(message);
        }

        /// <summary>
        /// IsBinded is read when the action runs on the main thread, not when it is queued; if the
        /// view was unbound or collected meanwhile, the action is dropped.
        /// </summary>
        public void RunOnUIThread(Action action)
        {
            Dispatcher.RunOnMainThread(() => {
                if (IsBinded)
                    action();
            });
        }

        /// <summary>
        /// If the frame already is a T, action runs at once and nothing is registered; otherwise it
        /// runs once, on the first ExtentionsChanged after which frame.Is&lt;T&gt;() holds.
        /// </summary>
        public  void DoWhenFrameWillExtendedBy<T>(IFrame frame, Action<T> action)
        {
            if (frame.Is<T>())
            {
                action(frame.As<T>()); 
                return;
            }

            // Declared first so the lambda can remove itself; setting it to null marks it as done.
            Action onExtensionsChanged = null;
            onExtensionsChanged = () => {
                if (frame.Is<T>())
                {
                    frame.ExtentionsChanged -= onExtensionsChanged;
                    onExtensionsChanged = null;
                    action(frame.As<T>()); 
                }
            };

            frame.ExtentionsChanged += onExtensionsChanged;
            RunWhenUnbind(() =>
                {
                    // Skips removal when the handler already fired and removed itself.
                    if (onExtensionsChanged != null)
                    {
                        frame.ExtentionsChanged -= onExtensionsChanged;
                        onExtensionsChanged = null;
                    }
                });
        }

        /// <summary>
        /// Null until RecreateToken is called.
        /// </summary>
        protected CancellationTokenSource CTS
        {
            get{ return _cts; }
        }

        public CancellationToken Token
        {
            get{ return _cts.Token; }
        }

        /// <summary>
        /// Replaces _cts through Recreate and returns its token; Unbind cancels whichever source is
        /// current.
        /// </summary>
        public CancellationToken RecreateToken()
        {
            return (_cts = _cts.Recreate()).Token;
        }

        /// <summary>
        /// Reads _cts, so like Token it needs RecreateToken to have run first.
        /// </summary>
        public bool Cancelled
        {
            get { return _cts.IsCancellationRequested; }
        }
    }
}
