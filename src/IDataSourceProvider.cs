/*
 * Declares an untyped list source covering item lookup, ids, type tags and filtering, then splits
 * it by variance. The in side retypes the members that take items, the out side retypes those that
 * return them, and the generic interface inherits both so one implementation serves either
 * direction.
 */
using System.Collections;
using System.Collections.Generic;

namespace SolmeTix
{
    public interface IDataSourceProvider
    {
        IEnumerable DataSource { get; }
        bool ShouldShowElement(object element);
        int ItemsCount { get; }
        object GetItemAtIndex(int index);
        int IndexOf(object item);
        long GetItemId(object item);
        string GetItemType(object item);
        bool IsFiltered { get; }
        void Refilter();
    }

    public interface IDataSourceProviderIn<in T> : IDataSourceProvider
    {
        new int IndexOf(T item);
        new long GetItemId(T item);
        new string GetItemType(T item);
    }

    public interface IDataSourceProviderOut<out T> : IDataSourceProvider
    {
        new IEnumerable<T> DataSource { get; }
        new T GetItemAtIndex(int index);
    }

    /// <summary>
    /// Both sides of a list source of T.
    /// </summary>
    public interface IDataSourceProvider<T> : IDataSourceProviderIn<T>, IDataSourceProviderOut<T>
    {
    }
}
