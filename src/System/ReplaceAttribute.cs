namespace System
{
    /// <summary>
    /// On a [Service] class: its registrations replace those already made for its interfaces.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ReplaceAttribute : Attribute
    {
    }
}
