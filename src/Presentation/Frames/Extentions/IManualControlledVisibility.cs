/*
 * Lets a frame apply visibility to a view itself.
 */
namespace SolmeTix.Presentation.Frames.Extentions
{
    public interface IManualControlledVisibility
    {
        void ApplyVisualState(object view, bool visible);
    }
}
