/*
 * Static shortcuts that resolve ILogService from Service on every call and pass the message
 * through unchanged; each method maps to the service method of the same name, and the two-argument
 * Message forwards its LogMessageType as given.
 */
namespace SolmeTix
{
    public static class Log
    {
        public static void Message(string message)
        {
            Service<ILogService>.GetInstance().Message(message);
        }

        public static void Message(string message, LogMessageType messageType)
        {
            Service<ILogService>.GetInstance().Message(message, messageType);
        }

        public static void Debug(string message)
        {
            Service<ILogService>.GetInstance().Debug(message);
        }

        public static void Info(string message)
        {
            Service<ILogService>.GetInstance().Info(message);
        }

        public static void Warn(string message)
        {
            Service<ILogService>.GetInstance().Warn(message);
        }

        public static void Error(string message)
        {
            Service<ILogService>.GetInstance().Error(message);
        }

        /// <summary>
        /// Only forwards the text; no condition is evaluated here.
        /// </summary>
        public static void Assert(string message)
        {
            Service<ILogService>.GetInstance().Assert(message);
        }
    }
}
