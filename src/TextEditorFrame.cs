/*
 * Backs an editable text field: the raw Text, a DisplayText produced from it by a replaceable
 * formatter, and a hint that may be translated into DisplayHint. Text writes are cut to MaxLength
 * before they are stored, and every stored change refreshes DisplayText. The remaining properties
 * are keyboard and toolbar settings that a view reads, each raising PropertyChanged only when its
 * value changes, while RequestEditorAction passes editor actions to listeners.
 */
using System;

namespace SolmeTix
{
    public class TextEditorFrame : Frame, ITextEditorFrame
    {
        /// <summary>
        /// Copied from the global Language setting when the frame is built.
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
                UpdateDisplayHint();
                FirePropertyChanged(nameof(TranslationEnabled));
            }
        }

        /// <summary>
        /// Always raises DisplayText, even if the formatted text did not change.
        /// </summary>
        public void UpdateDisplayText()
        {
            this.DisplayText = GetDisplayText(_text);
            FirePropertyChanged(nameof(DisplayText));
        }
        public void UpdateDisplayHint()
        {
            // Translation applies to the raw hint, and DisplayHint is raised only when the result
            // differs.
            var v = _hint;
            if (TranslationEnabled)
                v = Language.Translate(v);
            if (DisplayHint == v)
                return;
            DisplayHint = v;
            FirePropertyChanged(nameof(DisplayHint));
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
                // A positive MaxLength caps the text; e.g. with MaxLength 5, "abcdefg" is stored
                // as "abcde". Zero or a negative limit means no cap.
                if (value != null && _maxLength > 0 && value.Length > _maxLength)
                    value = value.Substring(0, _maxLength);

                // The comparison runs after truncation, so extra characters typed past the limit
                // cause no change event.
                if (this._text == value)
                    return;
                this._text = value;
                FirePropertyChanged(nameof(Text));
                UpdateDisplayText();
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
                // DisplayHint follows every hint change and is announced after Hint.
                UpdateDisplayHint();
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
                // Re-applies the new limit to the current text; a text that already fits passes
                // through unchanged and raises nothing.
                Text = this._text;
            }
        }

        private Func<string, string> _getDisplayText;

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

        public Func<string, string> GetDisplayText
        {
            // Without a custom formatter, the text is passed through unchanged.
            get { return this._getDisplayText ?? DefaultGetDisplayText; }
            set
            {
                // DisplayText is recomputed before GetDisplayText is announced.
                if (this._getDisplayText == value)
                    return;
                _getDisplayText = value;
                UpdateDisplayText();
                FirePropertyChanged(nameof(GetDisplayText));
            }
        }

        static string DefaultGetDisplayText(string text)
        {
            return text;
        }

        /// <summary>
        /// Written only by UpdateDisplayText, from the current formatter and the raw text.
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

        /// <summary>
        /// Logs the request through Analytics, then notifies any ActionRequested subscribers.
        /// </summary>
        public void RequestEditorAction(EditorRequestType request)
        {
            Analytics.LogEditorActionRequest(this, request);
            ActionRequested?.Invoke(request);
        }

        #endregion

        public override string ToString()
        {
            return string.Format("[TextEditorFrame: Hint={0}, Text={1}, DisplayText={2}, Active={3}, MaxLength={4}, InputType={5}, State={6}]", Hint, Text, DisplayText, Active, MaxLength, InputType, State);
        }

    }
}
