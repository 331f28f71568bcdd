/*
 * Marker on a class that GetTypePriority turns into a BeforeAll call.
 */
using System;

namespace SolmeTix
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RunsBeforeAllAttribute : Attribute
    {
    }
}
