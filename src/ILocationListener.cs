/*
 * Declares a disposable listener holding the latest location, able to pause and resume updates and
 * to signal changes.
 */
using System;

namespace SolmeTix
{
    public interface ILocationListener : IDisposable
    {
        Location Location { get; }

        void PauseListening();
        void ResumeListening();

        event Action LocationChanged;
    }
}
