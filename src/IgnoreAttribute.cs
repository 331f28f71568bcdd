using System;

namespace SolmeTix
{
    /// <summary>
    /// Specifies that an item in a binding set should be ignored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IgnoreAttribute : Attribute
    {
    }
}
