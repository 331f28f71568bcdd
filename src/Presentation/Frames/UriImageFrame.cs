/*
 * Holds an image address as a plain string, notifying listeners when Uri changes and describing
 * itself by that value in ToString.
 */
using System;
namespace SolmeTix.Presentation.Frames
{
    /// <summary>
    /// Image frame. Stands for URI picture.
    /// </summary>
    public class UriImageFrame : Frame, IUriImageFrame
    {
        string _uri;

        public string Uri
        {
            get
            {
                return _uri;
            }

            set
            {
                // Equal assignments, including null over null, return early so no redundant
                // notification fires.
                if (_uri == value) return;
                _uri = value;
				FirePropertyChanged(nameof(Uri));
            }
        }

        public override string ToString () {
            return string.Format ("[ImageFrame: Uri={0}]", Uri);
        }
    }
}
