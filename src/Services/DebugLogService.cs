using System.Diagnostics;
namespace SolmeTix.Services
{
    public class DebugLogService : ILogService
    {
        public void Message(string message)
        {
            // Debug.WriteLine is conditional on DEBUG, so release builds drop this call.
            Debug.WriteLine($"[LogService] {message}");
        }
    }
}
