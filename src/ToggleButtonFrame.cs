using System;
using SolmeTix;

namespace SolmeTix
{
    public class ToggleButtonFrame : Frame, ICheckBoxFrame
    {
        #region ICheckBoxFrame implementation

        string _text;

        public string Text
        {
            get { return _text; }
            set
            {
                // Assigning the same caption again returns early, so listeners are notified only
                // on an actual change.
                if (_text == value)
                    return;
                _text = value;
                FirePropertyChanged(nameof(Text));
            }
        }

        Boolean? ICheckBoxFrame.Checked
        {
            get { return Selected; }
            // A null assignment becomes false, so reading Checked back afterwards returns false
            // rather than null.
            set { Selected = value ?? false; }
        }
        #endregion

        public override string ToString()
        {
            return string.Format("[ToggleButtonFrame: Selected={0}, Text={1}]", Selected, Text);
        }

    }

}
