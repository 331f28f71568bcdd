/*
 * Edits a typed value through text: typed text is parsed by StringToValue into Value, and Value is
 * formatted back by ValueToString into the text, so the text is normalised whenever parsing yields
 * a new value. DisplayText comes from GetDisplayText, which by default repeats ValueToString, and
 * a hint may be translated into DisplayHint. Text itself is private and reached only through the
 * ITextEditorFrame and ITextFrame members. A parser is required from construction on, while both
 * formatters fall back to defaults.
 */
using System;

namespace SolmeTix
{
    public class ValueEditorFrame<T> : Frame, ITextEditorFrame
    {

        /// <summary>
        /// Taken from the global Language setting when the frame is built.
        /// </summary>
        bool _translationEnabled = Language.TranslationEnabled;

        public ValueEditorFrame(Func<string, T> stringToValue)
        {
            // A parser must be given, since every text write goes through it.
            if (stringToValue == null)
                throw new ArgumentNullException();
            _stringToValue = stringToValue;
        }

        public bool TranslationEnabled
        {
            get { return _translationEnabled; }
            set
            {
                if (_translationEnabled == value)
                    return;
                _translationEnabled = value;
                // DisplayHint is refreshed before TranslationEnabled is announced.
                UpdateDisplayHint();
                FirePropertyChanged(nameof(TranslationEnabled));
            }
        }

        InputType _inputType;

        public InputType InputType
        {
            get
            {
                return _inputType;
            }
            set
            {
                if (this._inputType == value)
                    return;
                this._inputType = value;
                FirePropertyChanged(nameof(InputType));
            }
        }

        string _hint;

        public string Hint
        {
            get
            {
                return _hint;
            }
            set
            {
                if (this._hint == value)
                    return;
                this._hint = value; FirePropertyChanged(nameof(Hint));
            }
        }

        /// <summary>
        /// Written only by UpdateDisplayHint.
        /// </summary>
        public string DisplayHint { get; private set; }

        int _maxLength;

        public int MaxLength
        {
            get
            {
                return _maxLength;
            }
            set
            {
                if (this._maxLength == value)
                    return;
                this._maxLength = value;
                FirePropertyChanged(nameof(MaxLength));
                // Re-applies the limit to the current text, which may in turn re-parse it and
                // change Value.
                Text = this._text;
            }
        }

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

        string _text;
        T _value;

        public T Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // Equal values return early, so typed text that parses to the current value stays
                // as typed; e.g. with Value 7, typing "07" keeps "07".
                if (ValueEquator<T>.IsEquals(Value, value))
                    return;
                this._value = value;
                FirePropertyChanged(nameof(Value));
                var oldText = _text;
                // Text written here comes from the formatter and is not cut to MaxLength.
                _text = this.ValueToString(_value);
                // The display text follows Value even when the text is unchanged, as after typing.
                if (oldText != _text)
                    FirePropertyChanged(nameof(Text));
                UpdateDisplayText();
            }
        }

        string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // A positive MaxLength caps the typed text; e.g. MaxLength 3 keeps "abc" of
                // "abcd".
                if (value != null && _maxLength > 0 && value.Length > _maxLength)
                    value = value.Substring(0, _maxLength);

                if (this._text == value)
                    return;
                this._text = value;
                FirePropertyChanged(nameof(Text));
                // Parsing feeds Value, which rewrites the text in formatted form; e.g. with T int,
                // typing "007" gives Value 7 and then Text "7", raising Text twice. If the parser
                // throws, the new text stays stored and Value is unchanged.
                this.Value = this._stringToValue(this._text);
            }
        }

        Func<T, string> _valueToString;
        public Func<T, string> ValueToString
        {
            get
            {
                // Falls back to DefaultValueToString, which gives null for a null value.
                return _valueToString ?? DefaultValueToString;
            }
            set
            {
                if (this._valueToString == value)
                    return;
                _valueToString = value;
                FirePropertyChanged(nameof(ValueToString));
                var oldText = _text;
                _text = this.ValueToString(_value);
                // If the formatter yields the same text, Text and DisplayText are left alone.
                if (oldText == _text)
                    return;
                FirePropertyChanged(nameof(Text));
                UpdateDisplayText();
            }
        }

        Func<string, T> _stringToValue;
        public Func<string, T> StringToValue
        {
            get
            {
                return _stringToValue;
            }
            set
            {
                // Null is rejected, so text writes always have a parser; the current Value isn't
                // re-parsed with the new one.
                if (value == null)
                    throw new ArgumentNullException();
                if (this._stringToValue == value)
                    return;
                _stringToValue = value;
                FirePropertyChanged(nameof(StringToValue));
            }
        }

        static string DefaultValueToString(T value)
        {
            return value == null ? null : value.ToString();
        }

        Func<T, string> _getDisplayText;
        public Func<T, string> GetDisplayText
        {
            get
            {
                return _getDisplayText ?? DefaultGetDisplayText;
            }
            set
            {
                if (this._getDisplayText == value)
                    return;
                _getDisplayText = value;
                UpdateDisplayText();
            }
        }

        /// <summary>
        /// Follows whatever ValueToString is current, so by default the display matches the text.
        /// </summary>
        string DefaultGetDisplayText(T value)
        {
            return this.ValueToString(value);
        }

        /// <summary>
        /// Written only by UpdateDisplayText, from Value through GetDisplayText.
        /// </summary>
        public string DisplayText { get; private set; }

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

        public event Action<EditorRequestType> ActionRequested;

        #region ITextEditorFrame implementation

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

        public void UpdateDisplayText()
        {
            // Raises DisplayText only when the computed text differs from the stored one.
            var displayText = GetDisplayText(_value);
            if (DisplayText == displayText)
                return;
            this.DisplayText = displayText;
            FirePropertyChanged(nameof(DisplayText));
        }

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

        /// <summary>
        /// Hands the request straight to any ActionRequested listeners.
        /// </summary>
        public void RequestEditorAction(EditorRequestType request)
        {
            ActionRequested?.Invoke(request);
        }

        #endregion

        #region ITextFrame implementation

        /// <summary>
        /// Views reach the private Text only through these explicit members, and writes still go
        /// through truncation and parsing.
        /// </summary>
        string ITextEditorFrame.Text
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        #endregion

        string ITextFrame.Text
        {
            get
            {
                return Text;
            }
        }

        public override string ToString()
        {
            return $"ValueFrame<{typeof(T)}>: Value={Value}, DisplayText={DisplayText}, Hint={Hint}, DisplayHint={DisplayHint}, MaxLength={MaxLength}, Active={Active}, State={this.State}, ValueToString={ValueToString}, StringToValue={StringToValue}";
        }
    }
}
