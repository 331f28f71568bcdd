/*
 * Marker on a class that GetTypePriority turns into an AfterAll call.
 */
using System;

namespace SolmeTix
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RunsAfterAllAttribute : Attribute
    {
    }
}
