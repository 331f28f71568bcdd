using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using static System.DictionaryExtentionMethods;

namespace SolmeTix.Presentation.Frames
{
	[DebuggerDisplay("{this}")]
	public class Frame: IFrame, INotifyPropertyChanged
	{
		internal readonly static Action EmptyAction = () => { };

		FrameState _state;

		Dictionary<string, FrameState> _validatorsStateMap;

		Dictionary<Type, object> _extentions;

		bool _keepExtentions;

		bool _selected;

		public bool KeepExtentions
		{
			get { return _keepExtentions; }
		}

		public bool Selected
		{
			get { return _selected; }
		}

		public FrameState State
		{
			get { return _state; }
			private set
			{
				// Notify only on a real change, so repeated equal states raise no event.
				if (_state == value)
					return;

				_state = value; 
				FirePropertyChanged("State");
			}
		}

		/// <summary>
		/// Each rule keeps one entry, overwritten on repeat; a null rule name shares the "default"
		/// entry.
		/// </summary>
		public void SetState(FrameState state, string ruleName)
		{
			ruleName = ruleName ?? "default";

			if (_validatorsStateMap == null)
				_validatorsStateMap = new Dictionary<string, FrameState>();

			_validatorsStateMap[ruleName] = state;

			// The numerically greatest state across all rules wins, never lower than
			// VisibleEnabled.
			var temp = FrameState.VisibleEnabled;

			foreach (var s in _validatorsStateMap.Values)
				temp = (FrameState)Math.Max((int)temp, (int)s);

			State = temp;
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

			// Lookup uses the exact type argument, so an add-on stored under a derived type is not
			// found by its base.
			return (T)_extentions.GetOrDefault(typeof(T));
		}

		public void ExtendBy<T>(T extention)
		{
			if (_extentions == null)
				_extentions = new Dictionary<Type, object>();

			var type = typeof(T);

			// Keyed by the compile-time T, not the runtime type of the value.
			_extentions[type] = extention;

			FireExtentionsChanged();
		}

		public void Inject<T>(Extentions.FrameExtention<T> extention)
		{
			if (_extentions == null)
				_extentions = new Dictionary<Type, object>();

			var type = typeof(T);

			_extentions[type] = extention.Instance;

			FireExtentionsChanged();
		}

		public event Action ExtentionsChanged;

		private void FireExtentionsChanged()
		{
			ExtentionsChanged?.Invoke();
		}

		protected virtual void Cleanup() { }


		void ClearExtentions()
		{
			if (_extentions != null)
				_extentions.Clear();
			
			_extentions = null;
			
			// Raised even when there were no add-ons to remove.
			FireExtentionsChanged();
		}

		void IFrame.Cleanup()
		{
			// Subclass cleanup runs first, while add-ons are still reachable.
			Cleanup();

			if (!KeepExtentions)
				ClearExtentions();
		}

		public override string ToString()
		{
			return base.ToString() + string.Format(" [KeepExtentions={0}, State={1}, Selected={2}]", KeepExtentions, State, Selected);
		}
	}
}
