/*
 * Declares conversion of an object to a string and back, given the target type to deserialize
 * into.
 */
namespace SolmeTix
{
    public interface IStringSerializer
    {
        string Serialize(object obj);
        object Deserialize(string data, System.Type type);
    }
}
