/*
 * A text frame with a nullable checked state, where null is a third value distinct from false.
 */
namespace SolmeTix
{
    public class CheckBoxFrame : TextFrame, ICheckBoxFrame
    {
        bool? _checked;
        public bool? Checked
        {
            get => _checked;
            set
            {
                // Changing false to null raises a notification, like any other change.
                if (_checked == value) return;
                _checked = value;
                FirePropertyChanged(nameof(Checked));
            }
        }

        public override string ToString() => $"[CheckBoxFrame: Text={Text}, DisplayText={DisplayText}, TranslationEnabled={TranslationEnabled}, Checked={Checked}], State={State}";
    }
}
