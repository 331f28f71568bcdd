/*
 * Declares a frame contract that raises property-change notifications and exposes state with an
 * inversion flag, selection, type-parameterised extensions read back through As<T>, lifecycle
 * events, cleanup actions and a parent reference.
 */
using System;
using System.ComponentModel;
using SolmeTix.Trimming;

namespace SolmeTix {

    [KeepForReflection]
    public interface IFrame : INotifyPropertyChanged {

        public FrameState State { get; }
        public bool Selected { get; set; }

        public void SetState(FrameState state, string ruleName);
        public bool UseInversedState { get; set; }

        /// <summary>
        /// ExtendBy takes a plain value, while Inject takes a FrameExtention wrapper.
        /// </summary>
        public void ExtendBy<T>(T extention);
        public void Inject<T>(FrameExtention<T> extention);
        public T As<T>();

        public bool KeepExtentions { get; set; }
        public void RemoveExtention<T>();
        public void ClearExtentions();

        public event Action ExtentionsChanged;
        public event Action Binded;
        public event Action Unbinded;

        public void RunWhenCleanup(Action action);
        public void Cleanup();

        public IFrame WeakParent { get; set; }
    }
}
