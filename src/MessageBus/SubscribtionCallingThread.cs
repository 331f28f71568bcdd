/*
 * Chooses where a bus subscriber runs: unspecified, or on the main thread.
 */
namespace SolmeTix.MessageBus
{
    public enum SubscribtionCallingThread
    {
        Unspecified,
        MainThread
    }
}
