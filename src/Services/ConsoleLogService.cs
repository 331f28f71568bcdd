/*
 * Logger that writes every message to standard output. Each level method and the typed overload
 * forward to Message, so the level and message type are dropped and the output carries no prefix.
 */
using System;

namespace SolmeTix.Services
{
    public class ConsoleLogService: ILogService
    {
        public void Message(string message)
        {
            Console.WriteLine(message);
        }

        public void Message(string message, LogMessageType messageType) => Message(message);
        public void Debug(string message) => Message(message);
        public void Info(string message) => Message(message);
        public void Warn(string message) => Message(message);
        public void Error(string message) => Message(message);
        public void Assert(string message) => Message(message);
    }
}
