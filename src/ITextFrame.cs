/*
 * Declares a text frame with read-only text, a display form that can be recomputed on demand, and
 * a translation switch.
 */
using System.ComponentModel;

namespace SolmeTix
{
    public interface ITextFrame : IFrame, INotifyPropertyChanged
    {
        string Text { get; }
        string DisplayText { get; }
        bool TranslationEnabled { get; set; }
        void UpdateDisplayText();
    }
}
