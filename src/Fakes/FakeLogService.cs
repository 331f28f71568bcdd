namespace SolmeTix.Fakes
{
    /// <summary>
    /// Discards every message, so code under test can log freely with no output or side effects.
    /// </summary>
    public class FakeLogService : Services.ILogService
    {
        public void Message(string message)
        {
        }
    }
}
