/*
 * Keeps an editable list of string options and one selected index, where -1 means nothing is
 * selected. Setting SelectedItem resolves the string to an index and goes through the index
 * setter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SolmeTix
{
	public class RadioGroupFrame : Frame, IRadioGroupFrame
	{
		ObservableCollection<string> _items;
		int _selectedItemIndex;

		public RadioGroupFrame()
		{
			_items = new ObservableCollection<string>();
			_selectedItemIndex = -1;
		}

		public ObservableCollection<string> Items => _items;

		public int SelectedItemIndex
		{
			get
			{
				return _selectedItemIndex;
			}
			set
			{
				// Clamps the value into range: with 3 items, 7 becomes 2 and -5 becomes -1. With
				// no items, any value becomes -1.
				if (value >= _items.Count)
				{
					value = _items.Count - 1;
				}
				if (value < 0)
				{
					value = -1;
				}
				if (_selectedItemIndex == value)
				{
					return;
				}
				_selectedItemIndex = value;
				FirePropertyChanged(nameof(SelectedItemIndex));
				FirePropertyChanged(nameof(SelectedItem));
			}
		}

		public string? SelectedItem
		{
			get
			{
				if (_selectedItemIndex < 0)
					return null;
				// Editing Items does not adjust the stored index, so it can end up past the end;
				// null is returned in that case.
				if (_selectedItemIndex < Items.Count)
					return _items[_selectedItemIndex];
				return null;
			}
			set
			{
				// A null or unknown string clears the selection, and a duplicate string selects
				// its first occurrence.
				int i = _items.IndexOf(value);
				if (i < 0)
				{
					i = -1;
				}
				SelectedItemIndex = i;
			}
		}
		IEnumerable<string> IRadioGroupFrame.Items => _items;

		public override string ToString()
		{
			return string.Format("[RadioGroupFrame: SelectedItem={0}]", SelectedItem);
		}
	}
}
