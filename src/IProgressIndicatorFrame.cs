/*
 * Extends the progress bar with an indeterminate mode and a settable text label.
 */
namespace SolmeTix
{
    public interface IProgressIndicatorFrame : IProgressBarFrame
    {
        bool IsIndeterminate { get; set; }
        new string Text { get; set; }
    }
}
