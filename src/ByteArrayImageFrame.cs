/*
 * A bindable image frame carrying raw image bytes, a low-quality flag and optional pixel
 * dimensions. Each setter raises its own change notification only when the stored value actually
 * differs.
 */
namespace SolmeTix
{
    public class ByteArrayImageFrame : Frame, IByteArrayImageFrame
    {
        public ByteArrayImageFrame(bool lowQuality = false)
        {
            // Sets the field directly, so construction raises no LowQuality notification.
            _lowQuality = lowQuality;
        }

        byte[] _data;
        public byte[] Data
        {
            get => _data;
            set
            {
                // Byte arrays compare by reference here, so editing the existing array's contents
                // in place raises no notification.
                if (value != _data)
                {
                    _data = value;
                    FirePropertyChanged(nameof(Data));
                }
            }
        }

        bool _lowQuality;
        public bool LowQuality
        {
            get => _lowQuality;
            set
            {
                if (value != _lowQuality)
                {
                    _lowQuality = value;
                    FirePropertyChanged(nameof(LowQuality));
                }
            }
        }

        int? _width;
        public int? Width
        {
            get => _width;
            set
            {
                // Lifted nullable comparison: going from null to 0 counts as a change, and so does
                // going from 0 back to null.
                if (value != _width)
                {
                    _width = value;
                    FirePropertyChanged(nameof(Width));
                }
            }
        }

        int? _height;
        public int? Height
        {
            get => _height;
            set
            {
                if (value != _height)
                {
                    _height = value;
                    FirePropertyChanged(nameof(Height));
                }
            }
        }
    }
}
