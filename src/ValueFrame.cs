/*
 * Holds a typed value together with its text form: Value is formatted by ValueToString into Text,
 * and Text is optionally translated into DisplayText. Writing Text parses it with StringToValue
 * and sets Value, so Text always ends up as the formatted value rather than the raw input. The
 * converters default to ToString and Convert.ChangeType, and setting either one to null restores
 * its default.
 */
using System;

namespace SolmeTix
{
    public class ValueFrame<T> : Frame, IValueFrame<T>
    {
        /// <summary>
        /// Starts false, so translation must be switched on for each frame.
        /// </summary>
        bool _translationEnabled;
        public bool TranslationEnabled
        {
            get { return _translationEnabled; }
            set
            {
                if (_translationEnabled == value)
                    return;
                _translationEnabled = value;
                UpdateDisplayText();
                FirePropertyChanged(nameof(TranslationEnabled));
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
                if (ValueEquator<T>.IsEquals(Value, value))
                    return;
                this._value = value;
                _text = this._valueToString(value);
                // Text and DisplayText are derived before any event fires, so each handler sees
                // all three values in step.
                DisplayText = TranslationEnabled ? Language.Translate(_text) : _text;
                FirePropertyChanged(nameof(Value));
                FirePropertyChanged(nameof(Text));
                FirePropertyChanged(nameof(DisplayText));
            }
        }

        Func<string, T> _stringToValue = DefaultStringToValue;
        public Func<string, T> StringToValue
        {
            get
            {
                return _stringToValue;
            }
            set
            {
                if (this._stringToValue == value)
                    return;
                _stringToValue = value ?? DefaultStringToValue;
                FirePropertyChanged(nameof(StringToValue));
            }
        }

        Func<T, string> _valueToString = DefaultValueToString;
        public Func<T, string> ValueToString
        {
            get
            {
                return _valueToString;
            }
            set
            {
                if (this._valueToString == value)
                    return;
                _valueToString = value ?? DefaultValueToString;
                // Text is recomputed before it is announced, so handlers read the new text.
                _text = this._valueToString(this.Value);
                FirePropertyChanged(nameof(Text));
                FirePropertyChanged(nameof(ValueToString));
                UpdateDisplayText();
            }
        }

        static string DefaultValueToString(T value)
        {
            return value == null ? null : value.ToString();
        }

        static T DefaultStringToValue(string value)
        {
            // Null text gives default(T); text that Convert.ChangeType cannot convert to T makes
            // it throw, e.g. "abc" for int.
            return value == null ? default : (T)Convert.ChangeType(value, typeof(T));
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Text is never stored as typed: e.g. with T int, "042" becomes Value 42 and Text
                // "42", and text that parses to the current value changes nothing.
                this.Value = StringToValue(value);
            }
        }


        object IValueFrame.Value
        {
            get
            {
                return Value;
            }
            set
            {
                // The cast throws for an object of another type, and for null when T is a value
                // type.
                this.Value = (T)value;
            }
        }

        public string DisplayText { get; private set; }

        public void UpdateDisplayText()
        {
            // Raises DisplayText only when the translated text changed.
            var v = _text;
            if (TranslationEnabled)
                v = Language.Translate(v);
            if (DisplayText == v)
                return;
            DisplayText = v;
            FirePropertyChanged(nameof(DisplayText));
        }

        public override string ToString()
        {
            return $"[ValueFrame<{typeof(T)}>: Value={Value}, Text={Text}, DisplayText={DisplayText}, State={this.State}]";
        }
    }
}
