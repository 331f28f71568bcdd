/*
 * Class attribute holding types; GetTypePriority passes its Types array to Priority.Before for the
 * marked class.
 */
using System;

namespace SolmeTix
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RunsBeforeTypesAttribute : Attribute
    {
        public Type[] Types { get; private set; }
        public RunsBeforeTypesAttribute(params Type[] types)
        {
            Types = types;
        }
    }
}
