/*
 * A read-only text label whose DisplayText is its Text, translated through Language.Translate
 * while translation is on.
 */
namespace SolmeTix
{
    public class TextFrame : Frame, ITextFrame
    {
        /// <summary>
        /// The initial setting comes from the global Language switch at construction.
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
                // Toggling translation re-derives DisplayText before TranslationEnabled is
                // announced.
                UpdateDisplayText();
                FirePropertyChanged(nameof(TranslationEnabled));
            }
        }

        string _text;

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (this._text == value)
                    return;
                this._text = value;
                // DisplayText is derived here directly, so both properties are announced together
                // after one write.
                DisplayText = this.TranslationEnabled ? Language.Translate(value) : value;
                FirePropertyChanged(nameof(Text));
                FirePropertyChanged(nameof(DisplayText));
            }
        }

        public string DisplayText
        {
            get; private set;
        }

        /// <summary>
        /// Used when translation is toggled; raises DisplayText only if the result changed.
        /// </summary>
        public void UpdateDisplayText()
        {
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
            return string.Format("[TextFrame: Text={0}, OriginText={3}, TranslationEnabled={1}, State={2}]", Text, TranslationEnabled, State, _text);
        }
    }
}
