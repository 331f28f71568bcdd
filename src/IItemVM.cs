namespace SolmeTix
{
    /// <summary>
    /// View model of a list item.
    /// </summary>
    public interface IItemVM : IViewModel
    {
    }
}
