/*
 * Holds an image source string for a frame and raises a Source change notification only when an
 * assignment actually changes the value.
 */
namespace SolmeTix.Presentation.Frames
{
    public class Base64ImageFrame : Frame, IBase64ImageFrame 
    {
        string _source;
        public string Source
        {
            get 
            {
                return _source;
            }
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
