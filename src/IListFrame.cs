/*
 * Declares a list frame that adds selection, click handling and category grouping on top of a data
 * source. The in-variant side hands out the item category, category style, item style and item id
 * selectors as functions. The out-variant side only accepts them, so each direction fits the
 * variance of T.
 */
using System;
using System.ComponentModel;

namespace SolmeTix
{
    public interface IListFrame : IFrame, INotifyPropertyChanged, IDataSourceProvider
    {
        int[] SelectedItemsIndexes { get; set; }
        void ItemLongClick(object item);
        void ItemClick(object item);
        string GetItemCategory(object item);
        string GetCategoryStyle(string category);
        object GetCategoryModel(string category);
        bool IsGrouped { get; }
    }

    public interface IListFrameIn<in T> : IListFrame, IDataSourceProviderIn<T>
    {
        Func<T, string> GetItemCategorySelector();
        Func<string, string> GetCategoryStyleSelector();
        Func<T, string> GetItemStyleSelector();

        Func<T, long> GetItemIdSelector();
    }

    public interface IListFrameOut<out T> : IListFrame, IDataSourceProviderOut<T>
    {
        void SetCategorySelector(Func<T, string> selector);
        void SetCategoryStyleSelector(Func<string, string> selector);
        void SetItemStyleSelector(Func<T, string> selector);
        void SetItemIdSelector(Func<T, long> selector);
    }
}
