/*
 * Abstract base for item view models: a Frame that implements IItemVM.
 */
namespace SolmeTix
{
    public abstract class ItemVM : Frame, IItemVM
    {
        protected ItemVM()
        {

        }
    }
}
