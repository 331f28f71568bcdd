/*
 * Declares an error panel with child frames for its title, message and retry command, shown with a
 * close callback and hidden on demand.
 */
using System;
using System.ComponentModel;

namespace SolmeTix
{
    public interface IErrorPanelFrame : IFrame, INotifyPropertyChanged
    {
        ITextFrame Title { get; }
        ITextFrame ErrorMessage { get; }
        ICommandFrame RetryCommand { get; }
        void Show(string title, string errorMessage, Action onClosed);
        void Hide();
    }
}
