/*
 * Declares a view model for a page with an active flag that can be read and set.
 */
namespace SolmeTix
{
    public interface IPageVM : IViewModel
    {
        bool Active { get; set; }
    }
}
