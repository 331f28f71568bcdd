/*
 * Editor frame offering options that each pair a value with display text, accessible by count and
 * index, with a selected index.
 */
using System.Collections.Generic;

namespace SolmeTix.Presentation
{
    public interface ISelectorFrame: IEditorFrame
    {
        IEnumerable<ISelectorOption> Items { get; }
        int ItemsCount { get; }

        ISelectorOption GetItemAtIndex(int index);

        int SelectedItemIndex { get; set;}
    }

    public interface ISelectorOption
    {
        object Value { get; }
        string DisplayText { get; }
    }
}
