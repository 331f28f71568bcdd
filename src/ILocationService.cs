/*
 * Declares access to device location: an availability state, the current location and its update
 * time, a one-shot request with a timeout, per-consumer listeners and change events.
 */
using System;
using System.Threading.Tasks;

namespace SolmeTix
{
    public enum LocationServiceState
    {
        Available,
        NotAvailable,
        WaitingUserAuthorization,
        DisabledInApp,
        Disabled
    }

    public interface ILocationService
    {
        LocationServiceState State { get; }
        ILocationListener CreateListener();
        Location Location { get; }

        Task<Location> TryGetLocation(int timeout);
        DateTime LastLocationUpdateTime { get; }

        event Action LocationChanged;
        event Action StateChanged;
    }
}
