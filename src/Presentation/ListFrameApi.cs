/*
 * List frame selectors for category, style and id, split by variance. Passing Func<T,...> as a
 * parameter is valid under out T, and returning it is valid under in T, because Func is
 * contravariant in T.
 */
using System;

namespace SolmeTix.Presentation
{
    public interface IListFrameIn<in T>: IListFrame, IDataSourceProvider
    {
        Func<T, String> GetItemCategorySelector();
        Func<T, String> GetItemStyleSelector();
        Func<T, long> GetItemIdSelector();
    }

    public interface IListFrameOut<out T>: IListFrame, IDataSourceProvider
    {
        void SetCategorySelector(Func<T, string> selector);
        void SetItemStyleSelector(Func<T, string> selector);
        void SetItemIdSelector(Func<T, long> selector);
    }
}
