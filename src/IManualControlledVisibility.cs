/*
 * Declares a hook that applies a visible or hidden state to a view object directly.
 */
namespace SolmeTix
{
    public interface IManualControlledVisibility
    {
        void ApplyVisualState(object view, bool visible);
    }
}
