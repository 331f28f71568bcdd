using System;

namespace SolmeTix.Services
{
    /// <summary>
    /// Writes each message as one line to standard output, with no level or formatting.
    /// </summary>
    public class ConsoleLogService: ILogService
    {
        public void Message(string message)
        {
            Console.WriteLine(message);
        }
    }
}
