/*
 * Contract for a controller that joins one view to one frame. It subscribes to property,
 * collection, data source and message notifications, runs work on the UI thread and exposes
 * cancellation state. The generic form adds typed View and Frame, and IBinding exposes the same
 * pair as plain objects.
 */
using System;
using System.Threading;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SolmeTix
{
    public interface IBindingController
    {
        bool IsBinded { get; }
        /// <summary>
        /// The two overloads differ only in whether the handler receives the EVENT instance.
        /// </summary>
        void SubscribeOn<EVENT>(Action handler);
        void SubscribeOn<EVENT>(Action<EVENT> handler);
        void Publish(object message);
        void RunOnUIThread(Action action);
        void RunWhenUnbind(Action unbindAction);
        bool Bind(object view, object frame);
        void SubscribeOnItemPropertyChanged(INotifyCollectionChanged collection, PropertyChangedEventHandler itemChangedEventHandler);
        /// <summary>
        /// Unlike the overload above, the collection is reached through a getter, next to its owner
        /// that raises PropertyChanged.
        /// </summary>
        void SubscribeOnItemPropertyChanged(INotifyPropertyChanged collectionOwner, Func<INotifyCollectionChanged> getCollection, PropertyChangedEventHandler itemChangedEventHandler);
        void SubscribeOnPropertyChanged(INotifyPropertyChanged obj, Action<string> handler);
        void SubscribeOnPropertyChanged(INotifyPropertyChanged obj, string propertyName, Action handler);
        void SubscribeOnValueChanged(INotifyPropertyChanged obj, Action handler);
        void SubscribeOnCollectionChanged(INotifyCollectionChanged collection, Action handler);
        void SubscribeOnCollectionChanged(INotifyCollectionChanged collection, Action<NotifyCollectionChangedEventArgs> handler);
        void SubscribeOnDataSourceChanged(IDataSourceProvider dataSourceProvider, Action handler);
        void DoWhenFrameWillExtendedBy<T>(IFrame frame, Action<T> action);

        CancellationToken Token { get; }
        CancellationToken RecreateToken();
        bool Cancelled { get; }
        void Unbind();
    }

    /// <summary>
    /// VIEW and FRAME carry no type constraints.
    /// </summary>
    public interface IBindingController<VIEW, FRAME> : IBindingController 
    {
        VIEW View { get; }
        FRAME Frame { get; }
    }

    public interface IBinding
    {
        object View { get; }
        object Frame { get; }
    }
}
