/*
 * Holds the service entries for one service type and disposes each of them in list order.
 */
using System;
using System.Collections.Generic;

namespace SolmeTix.Composition
{
    class EntryStore : IDisposable
    {
        /// <summary>
        /// Stays null until the first entry for the type is added during composition.
        /// </summary>
        public List<IServiceEntry> NullContextStore;

        public void Dispose()
        {
            if (NullContextStore != null)
                DisposeEntries(NullContextStore);
        }


        private void DisposeEntries(List<IServiceEntry> entries)
        {
            for (int i = 0; i < entries.Count; i++)
                entries[i].Dispose();
        }
    }
}
