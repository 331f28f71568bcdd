/*
 * Holds a pick-one list of options and keeps the selected index, the selected Value and the
 * DisplayText derived from it in step. Items, SelectedItemIndex and Value all write the same index
 * and value fields, so setting one updates the others and raises change events for them. A hint
 * string is kept alongside and, when translation is on, passed through Language.Translate into
 * DisplayHint. Editor-style settings and action requests let a view treat this frame like an input
 * field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace SolmeTix
{
    public class SelectorFrame<T> : Frame, ISelectorFrame
    {
        private ObservableCollection<SelectorOption<T>> _options;
        /// <summary>
        /// Items starts null, so this always installs an empty collection and the list exists from
        /// construction on.
        /// </summary>
        public SelectorFrame()
        {
            if (Items == null)
                Items = new ObservableCollection<SelectorOption<T>> { };
        }

        /// <summary>
        /// Read once per instance from the global Language setting; later changes to that setting
        /// don't reach an existing frame.
        /// </summary>
        bool _translationEnabled = Language.TranslationEnabled;

        public bool TranslationEnabled
        {
            get { return _translationEnabled; }
            set
            {
                if (_translationEnabled == value)
                    return;
                _translationEnabled = value;
                // The hint is recomputed before TranslationEnabled is announced, so handlers
                // already see the matching DisplayHint.
                UpdateDisplayHint();
                FirePropertyChanged(nameof(TranslationEnabled));
            }
        }
        private string _hint;
        public string Hint
        {
            get { return this._hint; }
            set
            {
                if (this._hint == value)
                    return;
                this._hint = value; FirePropertyChanged(nameof(Hint));
                UpdateDisplayHint();
            }
        }

        public string DisplayHint { get; private set; }


        private bool _active;

        public bool Active
        {
            get { return this._active; }
            set
            {
                if (this._active == value)
                    return;
                this._active = value; FirePropertyChanged(nameof(Active));
            }
        }

        public ObservableCollection<SelectorOption<T>> Items
        {
            get { return this._options; }
            set
            {
                if (this._options == value)
                    return;
                this._options = value;
                // The old index is kept if it still fits the new list; e.g. index 2 survives a new
                // list of 3 items but becomes -1 with 2 items or a null list, and Value is then
                // re-read from the new list or reset to default.
                var oldSelectedItemIndex = this._selectedItemIndex;
                if (this._options == null || this._selectedItemIndex >= this._options.Count)
                {
                    this._selectedItemIndex = -1;
                }

                this._value = this._selectedItemIndex >= 0 ? this._options[this._selectedItemIndex].Value : default(T);

                FirePropertyChanged(nameof(Value));
                FirePropertyChanged(nameof(Items));
                FirePropertyChanged(nameof(DisplayText));
                // SelectedItemIndex is announced only when it changed, whereas Value, Items and
                // DisplayText are always announced.
                if (oldSelectedItemIndex != this._selectedItemIndex)
                    FirePropertyChanged(nameof(SelectedItemIndex));
            }
        }


        private int _selectedItemIndex = -1;
        public int SelectedItemIndex
        {
            get { return this._selectedItemIndex; }
            set
            {
                // With no list the index is left as it is and Value is reset to default silently,
                // without a change event.
                if (this._options == null)
                {
                    this._value = default(T);
                    return;
                }

                // Out-of-range input is clamped: with 3 options, 5 becomes 2 and any negative
                // number becomes -1, meaning no selection.
                if (value > this._options.Count - 1)
                    value = this._options.Count - 1;
                if (value < 0)
                    value = -1;

                if (this._selectedItemIndex == value)
                    return;
                this._selectedItemIndex = value;
                this._value = this._selectedItemIndex >= 0 ? this.Items[this._selectedItemIndex].Value : default(T);
                FirePropertyChanged(nameof(SelectedItemIndex));
                FirePropertyChanged(nameof(Value));
                FirePropertyChanged(nameof(DisplayText));
            }
        }

        private T _value;

        public T Value
        {
            get { return this._value; }
            set
            {
                // Setting the current value again is a no-op, even with no list; any other value
                // must be present in Items.
                if (ValueEquator<T>.IsEquals(this.Value, value))
                    return;
                if (this._options == null)
                    throw new ArgumentOutOfRangeException(nameof(value));

                // The first matching option wins, and selection goes through SelectedItemIndex so
                // that the index, the value and their events stay consistent.
                var i = 0;
                foreach (var o in this._options)
                {
                    if (ValueEquator<T>.IsEquals(o.Value, value))
                    {
                        this.SelectedItemIndex = i;
                        FirePropertyChanged(nameof(DisplayText));
                        return;
                    }
                    i++;
                }

                // A value not found among the options is rejected, and the selection is left
                // unchanged.
                throw new ArgumentOutOfRangeException(nameof(value));
            }
        }

        private Func<T, string> _getDisplayText;

        public Func<T, string> GetDisplayText
        {
            // With no custom formatter, DefaultGetDisplayText looks the value up in Items.
            get { return this._getDisplayText ?? this.DefaultGetDisplayText; }
            set
            {
                this._getDisplayText = value;
                FirePropertyChanged(nameof(DisplayText));
            }
        }

        /// <summary>
        /// Returns the DisplayText of the option holding this value, or the value's own ToString
        /// when no option matches; e.g. value 4 with an option (4, "Four") gives "Four".
        /// SingleOrDefault throws if two options hold equal values.
        /// </summary>
        private string DefaultGetDisplayText(T value)
        {
            if (value == null)
                return null;
            var option = this.Items.Select(x => new { Value = x.Value, DisplayText = x.DisplayText }).ToArray().SingleOrDefault(x => ValueEquator<T>.IsEquals(x.Value, value));
            return option == null ? value.ToString() : option.DisplayText;
        }

        /// <summary>
        /// Computed on every read from Value and the current formatter, so it has no backing field;
        /// setters announce it when its inputs change.
        /// </summary>
        public string DisplayText
        {
            get
            {
                return this.GetDisplayText(this.Value);
            }
        }

        /// <summary>
        /// Raises DisplayHint only when the computed hint differs from the stored one.
        /// </summary>
        public void UpdateDisplayHint()
        {
            var v = _hint;
            if (TranslationEnabled)
                v = Language.Translate(v);
            if (DisplayHint == v)
                return;
            DisplayHint = v;
            FirePropertyChanged(nameof(DisplayHint));
        }

        EditorRequestType _returnKeyType;
        public EditorRequestType ReturnKeyType
        {
            get { return _returnKeyType; }
            set
            {
                if (_returnKeyType == value)
                    return;
                _returnKeyType = value;
                FirePropertyChanged(nameof(ReturnKeyType));
            }
        }

        /// <summary>
        /// Logs the request through Analytics before handing it to any ActionRequested listeners.
        /// </summary>
        public void RequestEditorAction(EditorRequestType request)
        {
            Analytics.LogEditorActionRequest(this, request);
            ActionRequested?.Invoke(request);
        }
        public event Action<EditorRequestType> ActionRequested;

        #region ISelectorFrame implementation

        bool _doneToolbarRequired;
        public bool DoneToolbarRequired
        {
            get { return _doneToolbarRequired; }
            set
            {
                if (_doneToolbarRequired == value)
                    return;
                _doneToolbarRequired = value;
                FirePropertyChanged(nameof(DoneToolbarRequired));
            }
        }

        string _doneToolbarButtonName;
        public string DoneToolbarButtonName
        {
            get { return _doneToolbarButtonName; }
            set
            {
                if (_doneToolbarButtonName == value)
                    return;
                _doneToolbarButtonName = value;
                FirePropertyChanged(nameof(DoneToolbarButtonName));
            }
        }

        /// <summary>
        /// Returns the struct option boxed as ISelectorOption; an index outside Items throws.
        /// </summary>
        ISelectorOption ISelectorFrame.GetItemAtIndex(int index)
        {
            return Items[index];
        }

        IEnumerable<ISelectorOption> ISelectorFrame.Items
        {
            get
            {
                return Items.Cast<ISelectorOption>();
            }
        }

        int ISelectorFrame.ItemsCount
        {
            get
            {
                return Items.Count;
            }
        }

        bool _currentValueIsSelected;
        public bool CurrentValueIsSelected
        {
            get { return _currentValueIsSelected; }
            set
            {
                if (_currentValueIsSelected == value)
                    return;
                _currentValueIsSelected = value;
                FirePropertyChanged(nameof(CurrentValueIsSelected));
            }
        }
        #endregion

        public override string ToString()
        {
            return string.Format("[SelectorFrame: Value={0}, DisplayText={1}]", Value, DisplayText);
        }
    }
}
