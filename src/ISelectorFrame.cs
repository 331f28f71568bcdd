/*
 * Extends the editor frame contract with an indexed list of selector options, a settable selected
 * index, a translation switch and read-only display text.
 */
using System.Collections.Generic;

namespace SolmeTix
{
    public interface ISelectorFrame : IEditorFrame {

        public IEnumerable<ISelectorOption> Items { get; }
        public int ItemsCount { get; }
        public ISelectorOption GetItemAtIndex(int index);
        public int SelectedItemIndex { get; set; }

        public bool TranslationEnabled { get; set; }
        public string DisplayText { get; }
        public bool CurrentValueIsSelected { get; }
    }
}
