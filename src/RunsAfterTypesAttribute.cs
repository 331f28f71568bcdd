/*
 * Class attribute holding types; GetTypePriority passes its Types array to Priority.After for the
 * marked class.
 */
using System;

namespace SolmeTix
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RunsAfterTypesAttribute : Attribute
    {
        public Type[] Types { get; private set; }
        public RunsAfterTypesAttribute(params Type[] types)
        {
            Types = types;
        }
    }
}
