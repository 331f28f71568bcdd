/*
 * Holds the entries registered for one service type and disposes each of them in order when the
 * owning container is disposed; a null list is skipped.
 */
using System;
using System.Collections.Generic;

namespace SolmeTix;

internal class EntryStore : IDisposable
{
    public List<IServiceEntry> NullContextStore;

    public void Dispose()
    {
        if (NullContextStore != null)
        {
            DisposeEntries(NullContextStore);
        }
    }

    private void DisposeEntries(List<IServiceEntry> entries)
    {
        for (var i = 0; i < entries.Count; i++)
        {
            entries[i].Dispose();
        }
    }
}
