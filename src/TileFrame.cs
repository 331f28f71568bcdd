/*
 * A ButtonFrame that also carries an image source and an optional badge count.
 */
namespace SolmeTix
{
    public class TileFrame : ButtonFrame, ITileFrame
    {
        private object _imageSource;

        public object ImageSource
        {
            get { return this._imageSource; }
            set
            {
                // Compared by reference, so an equal but distinct object still raises a change.
                if (this._imageSource == value)
                    return;
                this._imageSource = value;
                FirePropertyChanged(nameof(ImageSource));
            }
        }

        private int? _count;

        /// <summary>
        /// Null means no count, and switching between null and 0 raises a change.
        /// </summary>
        public int? Count
        {
            get { return this._count; }
            set
            {
                if (this._count == value)
                    return;
                this._count = value;
                FirePropertyChanged(nameof(Count));
            }
        }
    }
}
