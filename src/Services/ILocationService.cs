/*
 * Location contracts. A listener exposes the current location and a change event and can pause and
 * resume. The service reports its availability state and the last update time, creates listeners,
 * and attempts a single location fetch with a timeout. It raises events when the location or the
 * state changes.
 */
using System;
using System.Threading.Tasks;

namespace SolmeTix.Services
{
    public interface ILocationListener: IDisposable
    {
        Location Location { get; }
        void PauseListening();
        void ResumeListening();        
        event Action LocationChanged;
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

    public enum LocationServiceState
    {
        Available,
        NotAvailable,
        WaitingUserAuthorization,
        DisabledInApp,
        Disabled,
    }
}
