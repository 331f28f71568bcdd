/*
 * Turns a string into an object of the requested type.
 */
using System;

namespace SolmeTix.Utils
{
    public interface IStringSerializer
    {
        Object Deserialize(String data, Type type);
    }
}
