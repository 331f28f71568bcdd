/*
 * Declares a logger with a level enum, shortcut methods for the levels from Debug to Assert, and a
 * Message overload that takes any level explicitly.
 */
namespace SolmeTix
{
    public enum LogMessageType
    {
        Verbose,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
    }

    public interface ILogService
    {
        void Message(string message);
        void Message(string message, LogMessageType messageType);

        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Assert(string message);
    }
}
