/*
 * Declares a lookup that returns text for a given string key.
 */
namespace SolmeTix
{
    public interface IResourceManager
    {
        string GetString(string stringKey);
    }
}
