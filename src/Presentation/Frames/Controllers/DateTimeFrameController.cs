/*
 * Formats input-style date text on each change of the frame's text: it caps the length at the read
 * format and inserts separators at the frame's listed positions.
 */
using SolmeTix.Presentation.Bindings;
using System.Collections.Generic;

namespace SolmeTix.Presentation.Frames.Controllers
{
    public class DateTimeFrameController : FrameController<DateTimeFrame>
    {
        protected override void Bind()
        {
            SubscribeOnPropertyChanged(Frame, nameof(Frame.Text), OnTextUpdated);
        }

        private void OnTextUpdated()
        {
            if (Frame.Style != DateInputStyle.Input)
                return;

            var text = Frame.Text;
            if (string.IsNullOrWhiteSpace(text) || Frame.Positions == null)
                return;

            // Text longer than the read format loses only its last character, and nothing else is
            // formatted on that pass.
            if (text.Length > Frame.ReadFormat.Length)
            {
                Frame.Text = text.Remove(text.Length - 1);
                return;
            }

            foreach (var position in Frame.Positions)
            {
                // Positions past the current text are skipped, so a separator appears only once
                // typing reaches it.
                if (text.Length >= position.Key + 1)
                {
                    var separator = position.Value.ToString();
                    var typedChar = text.Substring(position.Key, 1);
                    // For example, with position 2 mapped to '/', "123" becomes "12/3", and later
                    // positions are checked against the shifted text.
                    if (typedChar != separator)
                        text = text.Insert(position.Key, separator);
                }
            }

            if (Frame.Text != text)
                Frame.Text = text;
        }
    }
}
