/*
 * Subscribes one PropertyChanged handler to every item of an observable collection that raises
 * that event, and keeps those subscriptions in step as the collection changes. The constructor
 * subscribes to CollectionChanged and to the current items. Add, Remove and Replace adjust
 * subscriptions from the event's old and new items, Reset rebuilds them, and Unbind detaches from
 * the collection and from every tracked item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SolmeTix
{
	internal class CollectionObserver
	{
		private INotifyCollectionChanged _collection;
		private PropertyChangedEventHandler _eventHandler;
		/// <summary>
		/// The items subscribed to; a Reset comes after the items are gone from the collection.
		/// </summary>
		private readonly List<INotifyPropertyChanged> _items = new List<INotifyPropertyChanged>();

		public CollectionObserver(INotifyCollectionChanged collection, PropertyChangedEventHandler eventHandler)
		{
			_collection = collection;
			_eventHandler = eventHandler;
			Bind();
		}

		public INotifyCollectionChanged Collection
		{
			get
			{
				return _collection;
			}
		}

		/// <summary>
		/// Items that do not implement INotifyPropertyChanged are ignored; an item present twice is
		/// subscribed and tracked twice, once per occurrence.
		/// </summary>
		private void SubscribeOnPropertyChanged(object item)
		{
			var observableItem = item as INotifyPropertyChanged;
			if (observableItem != null)
			{
				observableItem.PropertyChanged += _eventHandler;
				_items.Add(observableItem);
			}
		}

		private void UnsubscribePropertyChanged(object item)
		{
			var observableItem = item as INotifyPropertyChanged;
			if (observableItem != null)
			{
				observableItem.PropertyChanged -= _eventHandler;
				_items.Remove(observableItem);
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
					// Old items are released before new ones are subscribed, so replacing an item
					// with itself leaves it subscribed.
					if (e.OldItems != null)
					{
						foreach (var item in e.OldItems)
						{
							UnsubscribePropertyChanged(item);
						}
					}

					if (e.NewItems != null)
					{
						foreach (var item in e.NewItems)
						{
							SubscribeOnPropertyChanged(item);
						}
					}

					break;
				// A Move keeps the same items in the collection, so the subscriptions stay as they
				// are.
				case NotifyCollectionChangedAction.Move:
					return;
				// Reset carries no old items, so the subscribed items are dropped and the
				// collection's current contents subscribed.
				case NotifyCollectionChangedAction.Reset:
					Unbind();
					Bind();
					break;
			}
		}

		private void Bind()
		{
			_collection.CollectionChanged += OnCollectionChanged;

			var enumerable = _collection as IEnumerable;
			if (enumerable == null)
			{
				return;
			}

			foreach (var item in enumerable)
			{
				SubscribeOnPropertyChanged(item);
			}
		}

		public void Unbind()
		{
			_collection.CollectionChanged -= OnCollectionChanged;

			// Iterates over a copy because UnsubscribePropertyChanged removes entries from _items.
			foreach (var item in _items.ToArray())
			{
				UnsubscribePropertyChanged(item);
			}
		}
	}
}
