/*
 * Subclasses register services into a batch; Start is an optional hook.
 */
namespace SolmeTix
{
    public abstract class Module
    {
        public abstract void RegisterServices(ICompositionBatch batch);
        public virtual void Start() {}
    }
}
