/*
 * An image frame whose URI string raises a change notification through FirePropertyChanged, and
 * only when the new value differs from the stored one.
 */
namespace SolmeTix.Presentation.Frames
{
    public class ImageFrame : Frame, IImageFrame
    {
        private string _uri;

        public string Uri
        {
            get
            {
                return _uri;
            }
            set
            {
                // Assigning an equal string, or null over null, returns early so listeners never
                // see a change that did not happen.
                if (_uri == value)
                    return;

                _uri = value;
                FirePropertyChanged(nameof(Uri));
            }
        }

        public override string ToString()
        {
            return $"[ImageFrame: Uri={Uri}]";
        }
    }
}
