/*
 * An immutable pairing of a value with the text shown for it in a selector.
 */
using System;

namespace SolmeTix
{
    public struct SelectorOption<T> : ISelectorOption
    {
        private readonly T _value;

        private readonly string _displayText;

        public SelectorOption(T value)
        {
            _value = value;
            // Without explicit text, the value's ToString is used, and a null value shows as an
            // empty string.
            _displayText = (value == null) ? string.Empty : value.ToString();
        }

        public SelectorOption(T value, string displayText)
        {
            _value = value;
            _displayText = displayText;
        }

        public T Value
        {
            get { return _value; }
        }

        public string DisplayText
        {
            get { return _displayText; }
        }

        public override int GetHashCode()
        {
            // A null value, for example in a default instance with a reference T, hashes to 0.
            return _value == null ? 0 : _value.GetHashCode();
        }

        /// <summary>
        /// Equality, like the hash, looks only at Value: options with equal values but different
        /// DisplayText are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is SelectorOption<T>))
                return false;
            var anotherSelectorOption = (SelectorOption<T>)obj;
            return object.Equals(_value, anotherSelectorOption._value);
        }

        /// <summary>
        /// Boxes the value for callers that work with ISelectorOption without knowing T.
        /// </summary>
        object ISelectorOption.Value
        {
            get
            {
                return _value;
            }
        }

        public override string ToString()
        {
            return string.Format("[SelectorOption: Value={0}, DisplayText={1}]", Value, DisplayText);
        }
    }
}
