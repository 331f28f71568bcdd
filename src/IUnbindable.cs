/*
 * Declares a single method that undoes a binding held by the implementer.
 */
namespace SolmeTix
{
    public interface IUnbindable
    {
        void Unbind();
    }
}
