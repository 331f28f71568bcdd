namespace SolmeTix
{
    /// <summary>
    /// Marks the view models of pages and list items.
    /// </summary>
    public interface IViewModel
    {
    }
}
