/*
 * Extension helpers for frames: shortcuts mapping show and hide intents onto SetState, fluent
 * setters that return the frame for chaining, and queries that resolve a Default State to a
 * caller-given fallback.
 */
using System;
using System.ComponentModel;
using SolmeTix.Presentation;
using SolmeTix.Presentation.Frames;

namespace System
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class FrameExtentionMethods
    {
        /// <summary>
        /// Sets the visible-enabled state before marking the indicator as existing; HideIndicator
        /// mirrors this with Invisible and false.
        /// </summary>
        public static void ShowIndicator(this IndicatorFrame self)
        {
            self.ShowAndEnable();
            self.Exists = true;
        }

        // hide
        public static void HideIndicator(this IndicatorFrame self)
        {
            self.Hide();
            self.Exists = false;
        }

        public static T WithState<T>(this T frame, FrameState state) where T : IFrame
        {
            frame.SetState(state);
            return frame;
        }

        /// <summary>
        /// Skips update when As returns null; the frame is returned either way for chaining.
        /// </summary>
        public static T UpdatePart<T, PART>(this T frame, Action<PART> update)
            where T : IFrame
        {
            var part = frame.As<PART>();
            if (part != null) update(part);
            return frame;
        }

        public static T WithPart<T, PART>(this T frame, PART part)
            where T : IFrame
        {
            frame.KeepExtentions = true;
            frame.ExtendBy(part);
            return frame;
        }

        public static void Hide(this IFrame self, string ruleName = null) => self.SetState(FrameState.Invisible, ruleName);

        public static void ShowButDisable(this IFrame self, string ruleName = null) => self.SetState(FrameState.VisibleDisabled, ruleName);

        public static void ShowAndEnable(this IFrame self, string ruleName = null) => self.SetState(FrameState.VisibleEnabled, ruleName);

        /// <summary>
        /// True maps to Invisible and false to VisibleEnabled, never to VisibleDisabled.
        /// </summary>
        public static void SetHidden(this IFrame self, bool hidden, string ruleName = null) => self.SetState(hidden ? FrameState.Invisible : FrameState.VisibleEnabled, ruleName);

        public static bool IsVisible(this IFrame self, FrameState defaultState = FrameState.VisibleEnabled)
        {
            if (defaultState == FrameState.Default) throw new ArgumentException("Default state cannot be set to 'FrameState.Default'.", nameof(defaultState));
            // Example: State Default with fallback VisibleDisabled resolves to VisibleDisabled,
            // which is not Invisible, so the result is true.
            return ((self.State == FrameState.Default ? defaultState : self.State) == FrameState.Invisible) == false;
        }

        public static bool IsEnabled(this IFrame self, FrameState defaultState = FrameState.VisibleEnabled)
        {
            if (defaultState == FrameState.Default) throw new ArgumentException("Default state cannot be set to 'FrameState.Default'.", nameof(defaultState));
            // Only VisibleEnabled counts as enabled; with the usual fallback, a Default state
            // reads as enabled.
            return ((self.State == FrameState.Default ? defaultState : self.State) == FrameState.VisibleEnabled);
        }

        /// <summary>
        /// For a value-type T, a part equal to its default, such as 0, reads as absent.
        /// </summary>
        public static bool Is<T>(this IFrame self) => !object.Equals(self.As<T>(), default(T));
    }
}
