/*
 * Defines a frame contract that exposes a state and selection flag, raises property-change
 * notifications, and accepts typed extensions that callers can retrieve through As.
 */
using System;
using SolmeTix.Presentation.Frames.Extentions;

namespace SolmeTix.Presentation
{
    public interface IFrame : System.ComponentModel.INotifyPropertyChanged
    {
        FrameState State { get; }
        bool Selected { get; }

        void SetState(FrameState state, string ruleName);

        void ExtendBy<T>(T extention);

        void Inject<T>(FrameExtention<T> extention);

        T As<T>();

        event Action ExtentionsChanged;

        void Cleanup();
    }
}
