/*
 * Progress bar frame that adds an indeterminate flag and a text label.
 */
namespace SolmeTix.Presentation
{
    public interface IProgressIndicatorFrame: IProgressBarFrame
    {
        bool IsIndeterminate { get; set; }
        string Text { get; set; }
    }
}
