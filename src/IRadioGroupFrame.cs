/*
 * Declares a radio group frame whose selection can be read or set either by index into Items or by
 * the item string itself.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace SolmeTix
{
    public interface IRadioGroupFrame : IFrame, INotifyPropertyChanged
    {
        IEnumerable<string> Items { get; }
        int SelectedItemIndex { get; set; }
        string SelectedItem { get; set; }
    }
}
