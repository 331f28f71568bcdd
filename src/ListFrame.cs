/*
 * Keeps a caller-supplied list of items alongside a visible view, which is either that same
 * collection or a filtered copy, and the view is what selection, indexing and display read. When a
 * filter is set, two collection-changed handlers mirror edits in each direction, and a pair of
 * flags stops each mirrored edit from being echoed back. Selection is stored as indexes into the
 * view, so rebuilding the view clears it. Item ids, categories, styles and category models come
 * from optional delegates, with hash-based or "default" fallbacks when those are unset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace SolmeTix
{
	public interface IListFrame<T> where T : class
	{
		ObservableCollection<T> DataSource { get; set; }

		void Refilter();
		void SoftRefilter();

		Action<T> ItemClick { get; set; }

		Action<T> ItemLongClick { get; set; }

		Func<T, long> GetItemId { get; set; }

		Func<T, string> GetItemCategory { get; set; }
		Func<string, string> GetCategoryStyle { get; set; }

		Func<T, string> GetItemStyleType { get; set; }

		Func<string, string?, object> GetCategoryModel { get; set; }

		T? SelectedItem { get; set; }

		T[] SelectedItems { get; set; }

		int[] SelectedItemsIndexes { get; set; }

		Func<T, bool>? Filter { get; set; }
	}

	/// <summary>
	/// Implements several provider interfaces, and each explicit member forwards to the public
	/// members or to SafeDataSource, so they all share one view and one selection.
	/// </summary>
	public class ListFrame<T> : Frame, IListFrame<T>, IListFrame, IDataSourceProvider, IListFrameIn<T>, IDataSourceProviderIn<T>, IListFrameOut<T>, IDataSourceProviderOut<T>, IDataSourceProvider<T> where T : class
	{
		/// <summary>
		/// Null means no selection. Otherwise these are positions in _visibleDataSource, not in the
		/// assigned collection.
		/// </summary>
		int[]? _selectedItemsIndexes;
		ObservableCollection<T>? _internalDataSource;
		/// <summary>
		/// This is the same instance as _internalDataSource when no filter is set; otherwise it is
		/// a separate filtered collection.
		/// </summary>
		ObservableCollection<T>? _visibleDataSource;

		Func<T, bool>? _filter;
		/// <summary>
		/// Set while one handler copies a change into the other collection, so the event that copy
		/// raises is ignored instead of bouncing back.
		/// </summary>
		volatile bool _blockInternalCollectionEvent;
		volatile bool _blockVisibleCollectionEvent;
		static bool NopFilter(T item) => true;
		static void Nop(T item) { }

		private static readonly int[] _emptySelection = new int[0];
		private static readonly List<T> _emptyDataSource = new List<T>();

		public ListFrame()
		{
			_internalDataSource = new ObservableCollection<T>();
			_internalDataSource.CollectionChanged += OnInternalCollectionChanged;
			UpdateVisibleDataSource();
		}

		/// <summary>
		/// The getter returns the view, but the setter compares against the assigned collection.
		/// Reassigning the current collection therefore does nothing, even when the getter returns
		/// a filtered copy. A new collection moves the handler across and rebuilds the view, which
		/// drops the selection.
		/// </summary>
		public ObservableCollection<T>? DataSource
		{
			get => _visibleDataSource;
			set
			{
				if (_internalDataSource == value)
				{
					return;
				}

				_selectedItemsIndexes = null;

				if (_internalDataSource != null)
				{
					_internalDataSource.CollectionChanged -= OnInternalCollectionChanged;
				}

				_internalDataSource = value;

				if (_internalDataSource != null)
				{
					_internalDataSource.CollectionChanged += OnInternalCollectionChanged;
				}

				UpdateVisibleDataSource();

				FirePropertyChanged(nameof(DataSource));
				FirePropertyChanged(nameof(SelectedItem));
				FirePropertyChanged(nameof(SelectedItems));
				FirePropertyChanged(nameof(SelectedItemsIndexes));
				Analytics.LogListFrameDataSourceChanged(this, value);
			}
		}

		/// <summary>
		/// Lets index lookups run against an empty list while no collection is assigned.
		/// </summary>
		IList<T> SafeDataSource => DataSource ?? (IList<T>)_emptyDataSource;

		#region Selection
		public T[]? SelectedItems
		{
			// Indexes resolve against the visible (filtered) collection, so a refilter drops the
			// selection.
			get => _selectedItemsIndexes?.Select(x => SafeDataSource[x]).ToArray() ?? Enumerable.Empty<T>() as T[];
			set
			{
				if (IsSameSelection(value))
				{
					return;
				}

				if (value == null || value.Length == 0)
				{
					_selectedItemsIndexes = null;
				}
				else
				{
					// Each item is found by IndexOf in the view, so a duplicate maps to its first
					// position. For example, [b] on view [a,b,c] stores {1}. An item outside the
					// view throws.
					_selectedItemsIndexes = value.Select(x =>
					{
						var index = SafeDataSource.IndexOf(x);
						if (index < 0)
						{
							throw new Exception("Unknown item {0}".FormatWith(x));
						}

						return index;
					}).ToArray();
				}

				FirePropertyChanged(nameof(SelectedItem));
				FirePropertyChanged(nameof(SelectedItems));
				FirePropertyChanged(nameof(SelectedItemsIndexes));
			}
		}

		public T? SelectedItem
		{
			// With several items selected, this returns the first one in stored order.
			get => _selectedItemsIndexes == null ? default : SafeDataSource[_selectedItemsIndexes[0]];
			set
			{
				if (_selectedItemsIndexes == null && value == null)
				{
					return;
				}

				// Because T is a class, == compares references here. Setting the one item that is
				// already selected raises no notifications.
				if (SelectedItem == value && _selectedItemsIndexes != null && _selectedItemsIndexes.Length == 1)
				{
					return;
				}

				// An item that is not in the visible collection selects nothing.
				_selectedItemsIndexes = value == null || !SafeDataSource.Contains(value) ? null : new[] { SafeDataSource.IndexOf(value) };

				FirePropertyChanged(nameof(SelectedItem));
				FirePropertyChanged(nameof(SelectedItems));
				FirePropertyChanged(nameof(SelectedItemsIndexes));
			}
		}

		public int[] SelectedItemsIndexes
		{
			get => _selectedItemsIndexes ?? _emptySelection;
			set
			{
				if (IsSameSelection(value))
				{
					return;
				}

				if (value == null || value.Length == 0)
				{
					_selectedItemsIndexes = null;
				}
				else
				{
					// All indexes are checked before anything is stored, so an out-of-range index
					// leaves the previous selection in place.
					for (var i = 0; i < value.Length; i++)
					{
						if (value[i] < 0 || value[i] >= SafeDataSource.Count)
						{
							throw new IndexOutOfRangeException();
						}
					}

					// The caller's array reference is stored as is.
					_selectedItemsIndexes = value;
				}

				FirePropertyChanged(nameof(SelectedItem));
				FirePropertyChanged(nameof(SelectedItems));
				FirePropertyChanged(nameof(SelectedItemsIndexes));
			}
		}
		#endregion

		#region Actions
		/// <summary>
		/// Defaults to Nop, and the setter maps null back to Nop, so invoking the click never needs
		/// a null check.
		/// </summary>
		private Action<T> _click = Nop;

		public Action<T> ItemClick
		{
			get => _click;
			set => _click = value ?? Nop;
		}

		private Action<T> _longClick = Nop;

		public Action<T> ItemLongClick
		{
			get => _longClick;
			set => _longClick = value ?? Nop;
		}

		/// <summary>
		/// When this is null, the provider members derive ids from hash codes instead.
		/// </summary>
		public Func<T, long>? GetItemId { get; set; }

		public Func<T, string>? GetItemCategory { get; set; }

		public Func<string, string?>? GetCategoryStyle { get; set; }

		/// <summary>
		/// Применяется для задания дополнительного типа ячейки списка. Например, Card
		/// </summary>
		public Func<T, string?>? GetItemStyleType { get; set; }

		/// <summary>
		/// Применяется для подмены модели для ячейки с заданной категорией
		/// </summary>
		public Func<string, string?, object>? GetCategoryModel { get; set; }

		/// <summary>
		/// Assigning a different delegate runs Refilter, which rebuilds the view and clears the
		/// selection.
		/// </summary>
		public Func<T, bool>? Filter
		{
			// Never returns null; use the backing field to test whether a filter is set.
			get => _filter ?? NopFilter;
			set
			{
				if (_filter == value)
				{
					return;
				}

				_filter = value;
				Refilter();
			}
		}
		#endregion

		/// <summary>
		/// Performs a full rebuild. With no filter the view aliases the source and needs no handler
		/// of its own. With a filter, a new collection is built from the passing items in source
		/// order, so anything bound to the old view instance has to rebind.
		/// </summary>
		void UpdateVisibleDataSource()
		{
			if (_visibleDataSource != null) _visibleDataSource.CollectionChanged -= OnVisibleCollectionChanged;

			// Stored indexes refer to the old view, so the selection is dropped.
			_selectedItemsIndexes = null;

			if (_filter == null)
			{
				_visibleDataSource = _internalDataSource;
				return;
			}

			_visibleDataSource = _internalDataSource?.Where(Filter).ToObservableCollection();
			if (_visibleDataSource != null) _visibleDataSource.CollectionChanged += OnVisibleCollectionChanged;
		}

		/// <summary>
		/// Edits the existing view in place instead of replacing it, and neither clears the
		/// selection nor raises notifications. Items that no longer pass are removed and newly
		/// passing ones are appended at the end. For example, source [a,b,c,d], view [a,c] and a
		/// filter now passing b and c give the view [c,b]. The handler is detached while this runs,
		/// so these edits do not reach the source.
		/// </summary>
		void UpdateVisibleDataSourceSoft()
		{
			if (_visibleDataSource != null)	_visibleDataSource.CollectionChanged -= OnVisibleCollectionChanged;

			// Falls back to aliasing the source when there is no filter or no view to diff
			// against.
			if (_filter == null || _visibleDataSource == null)
			{
				_visibleDataSource = _internalDataSource;
				return;
			}

			var filteredDataSource = _internalDataSource?.Where(Filter).ToObservableCollection();
			var itemsToRemove = _visibleDataSource.Where(x => filteredDataSource != null && !filteredDataSource.Contains(x)).ToList();
			var itemsToAdd = filteredDataSource?.Where(x => !_visibleDataSource.Contains(x)).ToList();

			if (!itemsToRemove.IsNullOrEmpty())
			{
				foreach (var item in itemsToRemove)
				{
					_visibleDataSource.Remove(item);
				}
			}

			if (!itemsToAdd.IsNullOrEmpty())
			{
				_visibleDataSource.AddRange(itemsToAdd);
			}

			if (_visibleDataSource != null) _visibleDataSource.CollectionChanged += OnVisibleCollectionChanged;
		}

		/// <summary>
		/// Copies source changes into the filtered view; when the two are the same instance there
		/// is nothing to copy. Removals go first, then additions that pass Filter are appended to
		/// the end of the view, whatever their position in the source. A Replace is therefore seen
		/// as remove-then-append.
		/// </summary>
		void OnInternalCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			if (_blockInternalCollectionEvent || _visibleDataSource == _internalDataSource)
			{
				return;
			}

			_blockVisibleCollectionEvent = true;

			// A Reset (Clear) carries no old items.
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				_visibleDataSource.Clear();
			}

			// Reset raises no OldItems, so for a Clear only the Clear above empties the view.
			if (e.OldItems != null)
			{
				for (var i = 0; i < e.OldItems.Count; i++)
				{
					_visibleDataSource.Remove((T)e.OldItems[i]);
				}
			}

			if (e.NewItems != null)
			{
				for (var i = 0; i < e.NewItems.Count; i++)
				{
					var item = (T)e.NewItems[i];
					if (Filter(item))
					{
						_visibleDataSource.Add(item);
					}
				}
			}

			_blockVisibleCollectionEvent = false;
		}

		/// <summary>
		/// Handles the opposite direction, so edits made through the view reach the assigned
		/// collection.
		/// </summary>
		void OnVisibleCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			if (_blockVisibleCollectionEvent || _visibleDataSource == _internalDataSource)
			{
				return;
			}

			_blockInternalCollectionEvent = true;
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				// Clearing the view removes only the source items that pass the filter, so hidden
				// items stay in the source.
				foreach (var item in _internalDataSource.Where(Filter).ToList())
				{
					_internalDataSource.Remove(item);
				}
			}

			if (e.OldItems != null)
			{
				for (var i = 0; i < e.OldItems.Count; i++)
				{
					_internalDataSource.Remove((T)e.OldItems[i]);
				}
			}

			if (e.NewItems != null)
			{
				for (var i = 0; i < e.NewItems.Count; i++)
				{
					var item = (T)e.NewItems[i];
					// An item added to the view that fails the filter is not copied into the
					// source and exists only in the view.
					if (Filter(item))
					{
						_internalDataSource.Add(item);
					}
				}
			}

			_blockInternalCollectionEvent = false;
		}

		/// <summary>
		/// With no filter this is true for every element, because Filter falls back to NopFilter.
		/// </summary>
		bool IDataSourceProvider.ShouldShowElement(object element) => Filter((T)element);
		System.Collections.IEnumerable IDataSourceProvider.DataSource => DataSource;

		/// <summary>
		/// Logs the execution first, then casts and invokes the delegate; the cast throws if item
		/// is not a T.
		/// </summary>
		void IListFrame.ItemClick(object item)
		{
			Analytics.LogFrameExecute(item, null);
			ItemClick((T)item);
		}

		void IListFrame.ItemLongClick(object item)
		{
			Analytics.LogFrameExecute(item, "long");
			ItemLongClick((T)item);
		}

		int IDataSourceProvider.ItemsCount => SafeDataSource.Count;

		object IDataSourceProvider.GetItemAtIndex(int index) => SafeDataSource[index];

		int IDataSourceProvider.IndexOf(object item) => SafeDataSource.IndexOf((T)item);

		/// <summary>
		/// Compares position by position using reference identity, so the same items in another
		/// order count as a change. Null and empty both mean "no selection".
		/// </summary>
		private bool IsSameSelection(T[]? newSelection)
		{
			if (newSelection == null || newSelection.Length == 0)
			{
				return _selectedItemsIndexes == null;
			}

			if (_selectedItemsIndexes == null)
			{
				return false;
			}

			if (_selectedItemsIndexes.Length != newSelection.Length)
			{
				return false;
			}

			for (var i = 0; i < _selectedItemsIndexes.Length; i++)
			{
				if (!ReferenceEquals(SafeDataSource[_selectedItemsIndexes[i]], newSelection[i]))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Applies the same rule as the overload above, but compares raw index values instead of
		/// items.
		/// </summary>
		private bool IsSameSelection(int[]? newSelection)
		{
			if (newSelection == null || newSelection.Length == 0)
			{
				return _selectedItemsIndexes == null;
			}

			if (_selectedItemsIndexes == null)
			{
				return false;
			}

			if (_selectedItemsIndexes.Length != newSelection.Length)
			{
				return false;
			}

			for (var i = 0; i < _selectedItemsIndexes.Length; ++i)
			{
				if (_selectedItemsIndexes[i] != newSelection[i])
				{
					return false;
				}
			}

			return true;
		}

		long IDataSourceProvider.GetItemId(object item)
		{
			if (GetItemId == null)
			{
				var o = item ?? string.Empty;
				// This is int arithmetic widened to long, so fallback ids stay within the int
				// range. Example: hash codes 1 and 2 give (1 << 16) + 2 = 65538. A null item is
				// hashed as the empty string.
				return (o.GetHashCode() << 16) + o.ToString().GetHashCode();
			}
			return GetItemId((T)item);
		}

		string? IListFrame.GetItemCategory(object item)
		{
			return GetItemCategory == null ? null : GetItemCategory((T)item);
		}

		public bool IsGrouped => GetItemCategory != null;
		/// <summary>
		/// Reads the backing field, because the Filter getter is never null.
		/// </summary>
		public bool IsFiltered => _filter != null;

		/// <summary>
		/// Rebuilds the view and then announces every dependent property, since the view instance
		/// and the selection may both have changed.
		/// </summary>
		public void Refilter()
		{
			UpdateVisibleDataSource();
			FirePropertyChanged(nameof(Filter));
			FirePropertyChanged(nameof(DataSource));
			FirePropertyChanged(nameof(SelectedItem));
			FirePropertyChanged(nameof(SelectedItems));
			FirePropertyChanged(nameof(SelectedItemsIndexes));
		}

		public void SoftRefilter()
		{
			UpdateVisibleDataSourceSoft();
		}

		/// <summary>
		/// Returns "default" when no selector is set or when the selector returns null.
		/// </summary>
		string? IDataSourceProvider.GetItemType(object item)
		{
			return GetItemStyleType == null ? "default" : GetItemStyleType((T)item) ?? "default";
		}

		IEnumerable<T>? IDataSourceProviderOut<T>.DataSource => DataSource;
		bool IListFrame.IsGrouped => IsGrouped;
		Func<T, string?>? IListFrameIn<T>.GetItemCategorySelector() => GetItemCategory;
		Func<T, string?>? IListFrameIn<T>.GetItemStyleSelector() => GetItemStyleType;
		Func<T, long>? IListFrameIn<T>.GetItemIdSelector() => GetItemId;
		Func<string, string?>? IListFrameIn<T>.GetCategoryStyleSelector() => GetCategoryStyle;


		void IListFrameOut<T>.SetCategorySelector(Func<T, string?>? selector) => GetItemCategory = selector;
		void IListFrameOut<T>.SetItemStyleSelector(Func<T, string?>? selector) => GetItemStyleType = selector;
		void IListFrameOut<T>.SetItemIdSelector(Func<T, long>? selector) => GetItemId = selector;
		T IDataSourceProviderOut<T>.GetItemAtIndex(int index) => SafeDataSource[index];

		int IDataSourceProviderIn<T>.IndexOf(T item) => SafeDataSource.IndexOf(item);


		void IListFrameOut<T>.SetCategoryStyleSelector(Func<string, string?>? selector) => GetCategoryStyle = selector;
		string? IListFrame.GetCategoryStyle(string? category) => GetCategoryStyle == null ? "default" : GetCategoryStyle(category) ?? "default";

		long IDataSourceProviderIn<T>.GetItemId(T item)
		{
			if (GetItemId == null)
			{
				var o = item ?? string.Empty as object;
				return (o.GetHashCode() << 16) + o.ToString().GetHashCode();
			}
			return GetItemId(item);
		}

		string? IDataSourceProviderIn<T>.GetItemType(T item)
		{
			return GetItemStyleType == null ? "default" : GetItemStyleType(item) ?? "default";
		}

		/// <summary>
		/// Passes the category together with its style, or "default". When no model delegate is
		/// set, or it returns null, the category string itself is the model.
		/// </summary>
		object IListFrame.GetCategoryModel(string category) => GetCategoryModel?.Invoke(category, GetCategoryStyle?.Invoke(category) ?? "default") ?? category;

		/// <summary>
		/// Setting Filter to null runs Refilter, so the view goes back to aliasing the source and
		/// notifications fire during cleanup.
		/// </summary>
		protected override void Cleanup()
		{
			_click = Nop;
			GetItemId = null;
			GetItemCategory = null;
			GetItemStyleType = null;
			Filter = null;

			base.Cleanup();
		}

		public override string ToString() =>
			$"[ListFrame<{typeof(T)}>: " +
				$"ElementsCount={SafeDataSource.Count}, " +
				$"State={State}, " +
				$"IsGrouped={IsGrouped}, " +
				$"SelectedItemIndexes={string.Join(",", SelectedItemsIndexes.Select(x => x.ToString()))}, " +
				$"ItemClick={ItemClick}, " +
				$"ItemLongClick={ItemLongClick}]";
	}
}
