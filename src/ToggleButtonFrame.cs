/*
 * Maps the nullable Checked of ICheckBoxFrame onto Selected through an explicit implementation, so
 * Checked is reachable only through the interface.
 */
using System;
using SolmeTix;

namespace SolmeTix
{
    /// <summary>
    /// Its text comes from TextFrame; Checked is Selected.
    /// </summary>
    public class ToggleButtonFrame : TextFrame, ICheckBoxFrame
    {
        #region ICheckBoxFrame implementation

        Boolean? ICheckBoxFrame.Checked
        {
            get { return Selected; }
            // Null is stored as false, so getting Checked back never returns null.
            set { Selected = value ?? false; }
        }
        #endregion

        public override string ToString()
        {
            return string.Format("[ToggleButtonFrame: Selected={0}, Text={1}]", Selected, Text);
        }

    }

}
