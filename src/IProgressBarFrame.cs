/*
 * Declares a progress bar frame with an integer value and its minimum and maximum bounds.
 */
using System.ComponentModel;

namespace SolmeTix
{
    public interface IProgressBarFrame : IFrame, INotifyPropertyChanged
    {
        int Value { get; set; }
        int MaxValue { get; set; }
        int MinValue { get; set; }
    }
}
