/*
 * A command frame with a label. Text holds the raw string and DisplayText holds what is shown,
 * translated through Language when TranslationEnabled is set. Changing either input recomputes
 * DisplayText and raises change notifications. A separate long-click action is logged to Analytics
 * before it runs.
 */
using System;

namespace SolmeTix
{
    public class ButtonFrame : CommandFrame, IButtonFrame, ITextFrame
    {
        string _text;
        public string Text
        {
            get => _text;
            set
            {
                if (_text == value) return;
                _text = value;
                // Every real Text change raises a DisplayText notification, even when the computed
                // display string ends up the same.
                DisplayText = TranslationEnabled ? Language.Translate(value) : value;
                FirePropertyChanged(nameof(Text));
                FirePropertyChanged(nameof(DisplayText));
            }
        }

        /// <summary>
        /// Reads the global Language setting once, when the frame is constructed; later global
        /// changes reach this frame only through TranslationEnabled or UpdateDisplayText.
        /// </summary>
        bool _translationEnabled = Language.TranslationEnabled;
        public bool TranslationEnabled
        {
            get => _translationEnabled;
            set
            {
                if (_translationEnabled == value) return;
                _translationEnabled = value;
                UpdateDisplayText();
                FirePropertyChanged(nameof(TranslationEnabled));
            }
        }

        public string DisplayText { get; private set; }

        public void UpdateDisplayText()
        {
            var text = _text;
            if (TranslationEnabled) text = Language.Translate(text);
            // Raises nothing when the recomputed text equals what is already shown.
            if (DisplayText == text) return;

            DisplayText = text;
            FirePropertyChanged(nameof(DisplayText));
        }

        Action _longClick = EmptyAction;
        public Action LongClick
        {
            get => _longClick;
            // A null assignment falls back to EmptyAction, so the interface call below never needs
            // a null check.
            set => _longClick = value ?? EmptyAction;
        }

        void IButtonFrame.LongClick()
        {
            Analytics.LogFrameExecute(this, "long");
            _longClick();
        }

        public override string ToString() => $"[ButtonFrame: Text={Text}, DisplayText={DisplayText}, State={State}]";
    }
}
