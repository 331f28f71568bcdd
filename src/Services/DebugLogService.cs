/*
 * Writes each log call to the debug output under one fixed prefix, so message type and level are
 * dropped and all levels read alike.
 */
using System.Diagnostics;
namespace SolmeTix.Services
{
    public class DebugLogService : ILogService
    {
        /// <summary>
        /// Every interface member routes here; for example "x" appears as "[LogService] x".
        /// </summary>
        public void Message(string message)
        {
            Debug.WriteLine($"[LogService] {message}");
        }

        // Explicit, so Debug here still names System.Diagnostics.Debug.
        void ILogService.Message(string message, LogMessageType messageType) => Message(message);
        void ILogService.Debug(string message) => Message(message);
        void ILogService.Info(string message) => Message(message);
        void ILogService.Warn(string message) => Message(message);
        void ILogService.Error(string message) => Message(message);
        void ILogService.Assert(string message) => Message(message);
    }
}
