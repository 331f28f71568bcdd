/*
 * A bindable frame holding a source string that raises a Source change notification only when the
 * value changes.
 */
namespace SolmeTix
{
    public class Base64ImageFrame : Frame, IBase64ImageFrame
    {
        string _source;
        public string Source
        {
            get { return _source; }
            set
            {
                if (_source != value)
                {
                    _source = value;
                    FirePropertyChanged(nameof(Source));
                }
            }
        }
    }
}
