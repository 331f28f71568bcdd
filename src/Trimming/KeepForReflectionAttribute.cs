using System;

namespace SolmeTix.Trimming
{
    /// <summary>
    /// Marks an interface or event that is reached only through reflection, so trimming keeps it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Event)]
    public sealed class KeepForReflectionAttribute : Attribute
    {
    }
}
