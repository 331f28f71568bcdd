/*
 * Splits a data source provider by variance. The contravariant side takes items to find their
 * index, id and type string; the covariant side yields items by enumeration or index.
 */
using System.Collections;
using System.Collections.Generic;

namespace SolmeTix.Presentation
{
    public interface IDataSourceProviderIn<in T> : IDataSourceProvider
    {
        int IndexOf(T item);
        long GetItemId(T item);
        string GetItemType(T item);
    }

    public interface IDataSourceProviderOut<out T> : IDataSourceProvider
    {
        IEnumerable<T> DataSource { get; }
        T GetItemAtIndex(int index);
    }
}
