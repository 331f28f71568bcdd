/*
 * Holds an image address as a string and raises PropertyChanged when it changes.
 */
namespace SolmeTix
{
    public class UriImageFrame : Frame, IUriImageFrame
    {
        private string _uri;

        public string Uri
        {
            get { return this._uri; }
            set
            {
                // Ordinal string comparison, so a change of letter case alone raises a change.
                if (this._uri == value)
                    return;
                this._uri = value;
                FirePropertyChanged(nameof(Uri));
            }
        }

        public override string ToString()
        {
            return string.Format("[ImageFrame: Uri={0}]", Uri);
        }
    }
}
