/*
 * Follows a collection held by an owner object. Whenever the owner raises PropertyChanged, the
 * getter is asked for the current collection and a new CollectionObserver is built for it, so item
 * property changes keep reaching the handler after the collection is swapped. Unbind drops the
 * current observer and stops listening to the owner.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SolmeTix
{
	internal class DataSourceObserver
	{
		public DataSourceObserver(INotifyPropertyChanged observableObject, Func<INotifyCollectionChanged> getDataSource, PropertyChangedEventHandler eventHandler)
		{
			_observableObject = observableObject;
			_getDataSource = getDataSource;
			_eventHandler = eventHandler;

			var dataSource = _getDataSource();
			if (dataSource != null)
			{
				_currentObserver = new CollectionObserver(dataSource, _eventHandler);
			}

			Bind();
		}

		private INotifyPropertyChanged _observableObject;
		private Func<INotifyCollectionChanged> _getDataSource;
		private PropertyChangedEventHandler _eventHandler;
		private CollectionObserver _currentObserver;

		private void Bind()
		{
			_observableObject.PropertyChanged += OnDataSourceOwnerPropertyChanged;
		}

		private void OnDataSourceOwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var newDataSource = _getDataSource();
			if (newDataSource == null && _currentObserver == null)
			{
				return;
			}

			// Any owner property change, even one where the getter returns the same collection,
			// replaces the current observer with a fresh one.
			if (newDataSource == null || _currentObserver != null)
			{
				_currentObserver.Unbind();
				_currentObserver = null;
			}

			if (newDataSource == null)
			{
				return;
			}

			_currentObserver = new CollectionObserver(newDataSource, _eventHandler);
		}

		public void Unbind()
		{
			if (_currentObserver != null)
			{
				_currentObserver.Unbind();
				_currentObserver = null;
			}

			_observableObject.PropertyChanged -= this.OnDataSourceOwnerPropertyChanged;
		}
	}
}
