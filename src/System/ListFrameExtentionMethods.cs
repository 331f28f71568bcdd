/*
 * Extension helpers that drive a frame's visibility and enabled state through SetState with
 * FrameState values, each optionally tagged with a rule name. Fluent helpers return the same frame
 * for chaining, and lookups fetch extension parts through As. The read-side checks treat
 * FrameState.Default as a fallback state that the caller supplies.
 */
using System.ComponentModel;
using SolmeTix;

namespace System {

	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ListFrameExtentionMethods {

		/// <summary>
		/// Passing the name of the Exists property as the rule name skips the state change and only
		/// sets Exists. Any other name, including null, also makes the frame visible and enabled
		/// under that rule.
		/// </summary>
		public static void ShowIndicator(this IndicatorFrame self, string ruleName = null) {

			if (ruleName != nameof(IndicatorFrame.Exists)) {
				self.ShowAndEnable(ruleName);
			}
			self.Exists = true;
		}

		/// <summary>
		/// This mirrors ShowIndicator: the Exists rule name only clears Exists, and anything else
		/// also hides the frame under that rule.
		/// </summary>
		public static void HideIndicator(this IndicatorFrame self, string ruleName = null) {

			if (ruleName != nameof(IndicatorFrame.Exists)) {
				self.Hide(ruleName);
			}
			self.Exists = false;
		}


		/// <summary>
		/// The state is set with no rule name, and the same frame is returned so the call can sit
		/// inside a construction chain.
		/// </summary>
		public static T WithState<T>(this T frame, FrameState state)
					where T : IFrame {
			frame.SetState(state, null);
			return frame;
		}

		/// <summary>
		/// The update runs only when As yields a PART; any other result is skipped silently, and
		/// the frame is still returned.
		/// </summary>
		public static T UpdatePart<T, PART>(this T frame, Action<PART> update)
					where T : IFrame {

			if (frame.As<PART>() is PART part) {
				update(part);
			}
			return frame;
		}

		public static T WithPart<T, PART>(this T frame, PART part)
					where T : IFrame {
			frame.KeepExtentions = true;
			frame.ExtendBy(part);
			return frame;
		}

		public static void Hide(this IFrame self, string ruleName = null) {
			self.SetState(FrameState.Invisible, ruleName);
		}

		public static void ShowButDisable(this IFrame self, string ruleName = null) {
			self.SetState(FrameState.VisibleDisabled, ruleName);
		}

		public static void ShowAndEnable(this IFrame self, string ruleName = null) {
			self.SetState(FrameState.VisibleEnabled, ruleName);
		}

		public static void SetHidden(this IFrame self, bool hidden, string ruleName = null) {
			self.SetState(
				hidden ? FrameState.Invisible : FrameState.VisibleEnabled,
				ruleName);
		}

		/// <summary>
		/// A currently invisible frame is left untouched, with Default read as VisibleEnabled, so
		/// this method never makes a hidden frame visible.
		/// </summary>
		public static void SetEnabled(this IFrame self, bool enabled, string ruleName = null) {

			if (!self.IsVisible(FrameState.VisibleEnabled)) {
				return;
			}
			self.SetState(
				enabled ? FrameState.VisibleEnabled : FrameState.VisibleDisabled,
				ruleName);
		}

		/// <summary>
		/// Default is rejected as the fallback because the fallback is what replaces a Default
		/// state. For example, State Default with fallback Invisible gives false, while State
		/// VisibleDisabled gives true whatever the fallback.
		/// </summary>
		public static bool IsVisible(this IFrame self, FrameState defaultState = FrameState.VisibleEnabled) {

			if (defaultState == FrameState.Default) {
				throw new ArgumentException(
										$"Default state cannot be set to '{nameof(FrameState)}.{nameof(FrameState.Default)}'.",
										nameof(defaultState));
			}

			return (self.State == FrameState.Default ? defaultState : self.State) != FrameState.Invisible;
		}

		/// <summary>
		/// Only VisibleEnabled counts as enabled; State Default with the default fallback gives
		/// true, and VisibleDisabled gives false.
		/// </summary>
		public static bool IsEnabled(this IFrame self, FrameState defaultState = FrameState.VisibleEnabled) {

			if (defaultState == FrameState.Default) {
				throw new ArgumentException(
										$"Default state cannot be set to '{nameof(FrameState)}.{nameof(FrameState.Default)}'.",
										nameof(defaultState));
			}

			return (self.State == FrameState.Default ? defaultState : self.State) == FrameState.VisibleEnabled;
		}

		/// <summary>
		/// A part counts as present when As returns something other than default(T), so for a value
		/// type T a part equal to its default reads as absent.
		/// </summary>
		public static bool Is<T>(this IFrame self) {
			return !Equals(self.As<T>(), default(T));
		}

		/// <summary>
		/// Enables the virtual scrolling for the list.
		/// </summary>
		public static T WithVirtualScrolling<T>(this T listFrame)
					where T : IListFrame {
			// Each call attaches a new VirtuallyScrollableFrame.
			listFrame.ExtendBy(new VirtuallyScrollableFrame());
			return listFrame;
		}

		/// <summary>
		/// Returns the virtual scrolling part of the list, if it is available.
		/// </summary>
		public static VirtuallyScrollableFrame AsVirtuallyScrollable(this IListFrame self) {
			return self.As<VirtuallyScrollableFrame>();
		}

		/// <summary>
		/// Returns the default virtual scrolling manager for the list, if it
		/// is available. This manager can be then used to programmatically scroll
		/// a list.
		/// </summary>
		public static IScrollManager GetScrollManager(this IListFrame self) {
			return self.As<IScrollManager>();
		}

		/// <summary>
		/// Returns the <see cref="IWebManager"/> for the web frame. This manager can be then used to programmatically invoke
		/// web view actions.
		/// </summary>
		public static IWebManager GetWebManager(this IWebFrame self) {
			return self.As<IWebManager>();
		}
	}
}
