/*
 * Implements ILogService with methods that discard every message, so code needing a logger runs
 * without producing any output.
 */
namespace SolmeTix.Fakes
{
    public class FakeLogService : ILogService
    {
        public void Message(string message)
        {
        }

        public void Message(string message, LogMessageType messageType) { }
        public void Debug(string message) { }
        public void Info(string message) { }
        public void Warn(string message) { }
        public void Error(string message) { }
        public void Assert(string message) { }
    }
}
