/*
 * Frame listing string options with a settable selected index.
 */
using System.Collections.Generic;


namespace SolmeTix.Presentation
{
    public interface IRadioGroupFrame: IFrame
    {
        IEnumerable<string> Items { get; }
        int SelectedItemIndex { get; set;}
    }
}
