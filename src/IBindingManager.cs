/*
 * Contract for tracking bindings: a view maps to at most one binding, while a frame can have
 * several.
 */
#nullable enable
namespace SolmeTix
{
    public interface IBindingManager
    {
        void Bind(object view, object frame);
        void Unbind(object view);
        IBinding? GetViewBinding(object view);
        IBinding[] GetFrameBindings(object frame);
        IBinding[] GetAllBindings();

        System.Type[] GetOrderedControllerTypes(object view, object frame);
    }
}
