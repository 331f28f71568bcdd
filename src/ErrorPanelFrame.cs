/*
 * A panel that starts invisible. Show fills in the title and the message, stores the callback, and
 * shows and enables the panel. Hide makes it invisible and runs the stored callback at most once,
 * because the field is cleared before the call. The two-argument Show passes a null title, which
 * replaces any title left from an earlier Show.
 */
using System;

namespace SolmeTix
{
    /// <summary>
    /// Hidden until Show; Hide hides it again and calls the onClosed of the last Show once.
    /// </summary>
    public class ErrorPanelFrame : Frame, IErrorPanelFrame
    {
        Action _onClosed;

        public ErrorPanelFrame()
        {
            SetState(FrameState.Invisible, null);
        }

        public TextFrame Title { get; } = new TextFrame();

        public TextFrame ErrorMessage { get; } = new TextFrame();

        public CommandFrame RetryCommand { get; } = new CommandFrame();

        ITextFrame IErrorPanelFrame.Title => Title;

        ITextFrame IErrorPanelFrame.ErrorMessage => ErrorMessage;

        ICommandFrame IErrorPanelFrame.RetryCommand => RetryCommand;

        public void Show(string title, string errorMessage, Action onClosed)
        {
            Title.Text = title;
            ErrorMessage.Text = errorMessage;
            // A later Show replaces a callback that Hide has not yet run; the replaced callback
            // never runs.
            _onClosed = onClosed;
            this.ShowAndEnable();
        }

        public void Show(string errorMessage, Action onClosed)
        {
            Show(null, errorMessage, onClosed);
        }

        public void Hide()
        {
            SetState(FrameState.Invisible, null);

            // The callback is taken and cleared before it is invoked, so a second Hide, or a Hide
            // made from inside the callback, finds null and calls nothing.
            var onClosed = _onClosed;
            _onClosed = null;
            onClosed?.Invoke();
        }
    }
}
