/*
 * Holds a presentation frame's visibility state, selection flag, typed extensions and lifecycle
 * hooks. Named rules each report a FrameState through SetState, and UpdateState folds them into
 * State, raising PropertyChanged only when the result changes. Extensions are stored per type and
 * raise ExtentionsChanged when they are added, removed or cleared. CallBinded and CallUnbinded
 * keep a count that drives the Binded and Unbinded events. IFrame.Cleanup runs the subclass hook,
 * then the queued actions, then drops extensions unless KeepExtentions is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using static System.DictionaryExtentionMethods;

namespace SolmeTix
{
	[DebuggerDisplay("{this}")]
	public class Frame: IFrame, INotifyPropertyChanged
	{
		internal readonly static Action EmptyAction = () => { };

		FrameState _state;

		/// <summary>
		/// The latest state reported under each rule name; it is created on the first SetState.
		/// </summary>
		Dictionary<string, FrameState> _validatorsStateMap;

		Dictionary<Type, object> _extentions;

		bool _keepExtentions;

		bool _selected;

		bool _useInversedState;

		List<Action> _cleanupActions;

		/// <summary>
		/// The number of CallBinded calls not yet matched by a CallUnbinded.
		/// </summary>
		int _bindingsCount;

		WeakReference<IFrame> _weakParent;

		public bool KeepExtentions
		{
			get { return _keepExtentions; }
			set { _keepExtentions = value; }
		}

		public bool Selected
		{
			get { return _selected; }
			set
			{
				if (_selected == value)
					return;

				_selected = value;
				FirePropertyChanged(nameof(Selected));
			}
		}

		/// <summary>
		/// Shows the frame where its rules hide it and hides it where they show it, e.g. for a
		/// placeholder driven by the same rules as the frame it stands in for.
		/// </summary>
		public bool UseInversedState
		{
			get { return _useInversedState; }
			set
			{
				if (_useInversedState == value)
					return;

				_useInversedState = value;
				FirePropertyChanged(nameof(UseInversedState));
				UpdateState();
			}
		}

		/// <summary>
		/// Held weakly, so a child frame does not keep its parent alive.
		/// </summary>
		public IFrame WeakParent
		{
			// Returns null once the parent has been garbage-collected, or if no parent was ever
			// set.
			get { return _weakParent != null && _weakParent.TryGetTarget(out var parent) ? parent : null; }
			set { _weakParent = value == null ? null : new WeakReference<IFrame>(value); }
		}

		public FrameState State
		{
			get { return _state; }
			private set
			{
				if (_state == value)
					return;

				_state = value; 
				FirePropertyChanged("State");
			}
		}

		public void SetState(FrameState state, string ruleName)
		{
			// Every null rule name shares one slot, and a repeated name replaces its earlier state
			// rather than adding another.
			ruleName = ruleName ?? "default";

			if (_validatorsStateMap == null)
				_validatorsStateMap = new Dictionary<string, FrameState>();

			_validatorsStateMap[ruleName] = state;

			UpdateState();
		}

		void UpdateState()
		{
			var state = FrameState.VisibleEnabled;

			// Keeps the state with the highest underlying value and never goes below
			// VisibleEnabled's. For example, rule states with values 1 and 3 give 3 when
			// VisibleEnabled's value is lower.
			if (_validatorsStateMap != null)
				foreach (var s in _validatorsStateMap.Values)
					state = (FrameState)Math.Max((int)state, (int)s);

			// Inversion knows only two outcomes: Invisible becomes VisibleEnabled, and every other
			// state becomes Invisible.
			if (UseInversedState)
				state = state == FrameState.Invisible ? FrameState.VisibleEnabled : FrameState.Invisible;

			State = state;
		}

		protected void FirePropertyChanged(string name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public T As<T>()
		{
			if (_extentions == null)
				return default(T);

			// Looks up by the exact requested type, so an extension stored under a base or
			// interface type is found only through that same type.
			return (T)_extentions.GetOrDefault(typeof(T));
		}

		public void ExtendBy<T>(T extention)
		{
			if (_extentions == null)
				_extentions = new Dictionary<Type, object>();

			var type = typeof(T);

			// Keyed by the static type argument, not the value's runtime type; a later call with
			// the same T replaces the earlier extension.
			_extentions[type] = extention;

			FireExtentionsChanged();
		}

		public void Inject<T>(FrameExtention<T> extention)
		{
			if (_extentions == null)
				_extentions = new Dictionary<Type, object>();

			var type = typeof(T);

			_extentions[type] = extention.Instance;

			FireExtentionsChanged();
		}

		public void RemoveExtention<T>()
		{
			// ExtentionsChanged fires only when an entry was actually removed.
			if (_extentions == null || !_extentions.Remove(typeof(T)))
				return;

			FireExtentionsChanged();
		}

		public event Action ExtentionsChanged;

		/// <summary>
		/// Raised when the first view is bound to this frame, and Unbinded when the last one is
		/// unbound.
		/// </summary>
		public event Action Binded;

		public event Action Unbinded;

		internal void CallBinded()
		{
			if (_bindingsCount++ == 0)
				Binded?.Invoke();
		}

		internal void CallUnbinded()
		{
			if (--_bindingsCount == 0)
				Unbinded?.Invoke();
		}

		/// <summary>
		/// Actions run once, in the order given, on the next Cleanup.
		/// </summary>
		public void RunWhenCleanup(Action action)
		{
			if (_cleanupActions == null)
				_cleanupActions = new List<Action>();

			_cleanupActions.Add(action);
		}

		private void FireExtentionsChanged()
		{
			ExtentionsChanged?.Invoke();
		}

		protected virtual void Cleanup() { }


		public void ClearExtentions()
		{
			if (_extentions != null)
				_extentions.Clear();
			
			_extentions = null;
			
			// Raised even when there were no extensions to clear.
			FireExtentionsChanged();
		}

		void IFrame.Cleanup()
		{
			Cleanup();

			// Detaching the list first means actions queued while these run wait for the next
			// Cleanup instead of joining this pass.
			var cleanupActions = _cleanupActions;
			_cleanupActions = null;
			cleanupActions?.ForEach(x => x());

			// Extensions are cleared last, so the Cleanup override and the queued actions can
			// still reach them.
			if (!KeepExtentions)
				ClearExtentions();
		}

		public override string ToString()
		{
			// The DebuggerDisplay attribute shows this text.
			return base.ToString() + string.Format(" [KeepExtentions={0}, State={1}, Selected={2}]", KeepExtentions, State, Selected);
		}
	}
}
