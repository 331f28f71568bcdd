/*
 * Lists the input kinds a text editor frame can request, from a UI-defined default to password
 * entry.
 */
namespace SolmeTix
{
    public enum InputType
    {
        UIDefined,
        Text,
        Digits,
        Phone,
        Email,
        Password
    }
}
