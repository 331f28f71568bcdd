/*
 * Declares a marker attribute with no data that can be applied only to classes.
 */
using System;

namespace System
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public ServiceAttribute()
        {
        }
    }
}
