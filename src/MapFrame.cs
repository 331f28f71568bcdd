/*
 * Holds a map's view state (center, user location, tracking mode, zoom, aspect and viewport) plus
 * an observable collection of pushpins. Each setter returns early on an unchanged value, and
 * otherwise stores it and raises a property change, so bindings are notified only of real changes.
 * Zoom is clamped to 0..MAX_LEVEL, and aspect reads 1 while unset. The non-generic class fixes the
 * pin type to PushPinFrame.
 */
using System.Collections;
using System.Collections.ObjectModel;

namespace SolmeTix
{
    public class MapFrame<T> : Frame, IMapFrame where T : IPushPinFrame
    {
        ObservableCollection<T> _pushPins;

        /// <summary>
        /// Upper bound for ZoomLevel; larger values are clamped to it.
        /// </summary>
        public const int MAX_LEVEL = 20;

        public MapFrame()
        {
            _pushPins = new ObservableCollection<T>();
        }

        int _zoomLevel;

        Location _centerPoint;

        Location _userLocation;

        UserTrackingMode _userTrackingMode;

        LocationRect _viewPort;

        double _heightToWidthAspect;

        public Location Center
        {
            get => _centerPoint;
            set
            {
                if (_centerPoint == value) return;

                _centerPoint = value;

                FirePropertyChanged(nameof(Center));
            }
        }

        public Location UserLocation
        {
            get => _userLocation;
            // Private here; outside code writes it only through the explicit IMapFrame member
            // below.
            private set
            {
                if (_userLocation == value) return;

                _userLocation = value;

                FirePropertyChanged(nameof(UserLocation));
            }
        }

        public UserTrackingMode UserTrackingMode
        {
            get => _userTrackingMode;
            set
            {
                if (_userTrackingMode == value) return;

                _userTrackingMode = value;

                FirePropertyChanged(nameof(UserTrackingMode));
            }
        }

        public int ZoomLevel
        {
            get => _zoomLevel;
            set
            {
                // Clamping runs before the equality check, so setting 25 while already at 20
                // stores nothing and raises no event.
                if (value > MAX_LEVEL)
                    value = MAX_LEVEL;

                if (value < 0)
                    value = 0;

                if (_zoomLevel == value) return;

                _zoomLevel = value;

                FirePropertyChanged(nameof(ZoomLevel));
            }
        }

        public double HeightToWidthAspect
        {
            // Zero, the default before any set, reads as 1; setting 0 stores it and notifies but
            // still reads 1.
            get => _heightToWidthAspect == 0 ? 1 : _heightToWidthAspect;
            set
            {
                if (_heightToWidthAspect == value) return;

                _heightToWidthAspect = value;

                FirePropertyChanged(nameof(HeightToWidthAspect));
            }
        }

        public ObservableCollection<T> Items
        {
            get => _pushPins;
            set
            {
                // Compares references, so swapping in a different collection holding the same pins
                // still notifies.
                if (ReferenceEquals(_pushPins, value)) return;

                _pushPins = value;

                FirePropertyChanged(nameof(Items));
            }
        }

        public LocationRect ViewPort
        {
            get => _viewPort;
            set
            {
                if (_viewPort == value) return;

                _viewPort = value;

                FirePropertyChanged(nameof(ViewPort));
            }
        }

        IEnumerable IMapFrame.Items => Items;

        Location IMapFrame.UserLocation { get => UserLocation; set => UserLocation = value; }


    }

    public class MapFrame : MapFrame<PushPinFrame>
    {
    }
}
