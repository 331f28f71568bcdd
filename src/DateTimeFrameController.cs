/*
 * Keeps typed date text in shape while the frame uses the Input style. It caps the length at
 * ReadFormat.Length and inserts the fixed characters from Positions at their indexes.
 */
using System.Collections.Generic;

namespace SolmeTix
{
    public class DateTimeFrameController : FrameController<DateTimeFrame>
    {
        protected override void Bind()
        {
            SubscribeOnPropertyChanged(Frame, nameof(DateTimeFrame.Text), OnTextUpdated);
            // Runs once at bind time so text that is already present is normalised as well.
            OnTextUpdated();
        }

        void OnTextUpdated()
        {
            if (Frame.Style != DateInputStyle.Input)
                return;

            var text = Frame.Text;
            if (string.IsNullOrWhiteSpace(text) || Frame.Positions == null)
                return;

            // Only one trailing character is removed per call; the assignment on the next line
            // sets Text, which is the property this controller subscribes to.
            if (text.Length > Frame.ReadFormat.Length)
            {
                Frame.Text = text.Remove(text.Length - 1);
                return;
            }

            foreach (var position in Frame.Positions)
            {
                // The guard keeps Substring in range. Worked example: with Positions {2:'/'} and
                // text "123", index 2 holds "3", so "/" is inserted, giving "12/3"; with "12",
                // nothing happens yet.
                if (text.Length >= position.Key + 1)
                {
                    var value = position.Value.ToString();
                    if (text.Substring(position.Key, 1) != value)
                        text = text.Insert(position.Key, value);
                }
            }

            if (Frame.Text != text)
                Frame.Text = text;
        }
    }
}
