/*
 * Location service for when none exists: it reports NotAvailable and Location.Unknown, and its
 * events accept and drop handlers, so subscribers are never called or retained.
 */
using System;
using System.Threading.Tasks;

namespace SolmeTix
{
    public sealed class UnavailableLocationService : ILocationService
    {
        // ILocationService
        public LocationServiceState State
        {
            get { return LocationServiceState.NotAvailable; }
        }

        public event Action LocationChanged {
            add { }
            remove { }
        }


        public Location Location {
            get { return Location.Unknown; }
        }


        /// <summary>
        /// Completes at once with Location.Unknown; timeout is ignored.
        /// </summary>
        public Task<Location> TryGetLocation(int timeout)
        {
            return Task.FromResult<Location>(Location.Unknown);
        }

         public event Action StateChanged {
            add { }
            remove{ }
        }
            

        public DateTime LastLocationUpdateTime {
            // default(DateTime), which is DateTime.MinValue, since no update ever happens.
            get { return default(DateTime); }
        }

        public ILocationListener CreateListener ()
        {
            return new Listener ();
        }

        /// <summary>
        /// Listener with the same behaviour: unknown location, no events, and pause, resume and
        /// dispose have no effect.
        /// </summary>
        private sealed class Listener : ILocationListener
        {
            public event Action LocationChanged {
                add { }
                remove { }
            }

            public Location Location {
                get { return Location.Unknown; }
            }

            public void PauseListening ()
            {
                // Do nothing
            }
            public void ResumeListening ()
            {
                // Do nothing
            }

            public void Dispose ()
            {
                // Do nothing
            }
        }

    }
}
