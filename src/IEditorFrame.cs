/*
 * Declares the editing contract for input frames: a hint and its display form, an active flag, a
 * return key action with a matching event, and an optional done toolbar.
 */
using System;
using System.ComponentModel;

namespace SolmeTix
{
    public interface IEditorFrame : IFrame, INotifyPropertyChanged
    {
        string Hint { get; set; }
        bool Active { get; set; }
        string DisplayHint { get; }
        void UpdateDisplayHint();
        EditorRequestType ReturnKeyType { get; set; }
        void RequestEditorAction(EditorRequestType request);
        event Action<EditorRequestType> ActionRequested;
        bool DoneToolbarRequired { get; set; }
        string DoneToolbarButtonName { get; set; }
    }
}
