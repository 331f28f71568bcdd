/*
 * Defines the map state a frame exposes and the contract each pushpin item meets, including change
 * notification and a click action.
 */
using System.Collections;
using System.ComponentModel;

namespace SolmeTix
{
    public interface IMapFrame : IFrame
    {
        UserTrackingMode UserTrackingMode { get; }
        Location UserLocation { get; set; }
        Location Center { get; set; }
        int ZoomLevel { get; set; }
        double HeightToWidthAspect { get; set; }
        /// <summary>
        /// Typed as non-generic IEnumerable so a frame with any pushpin type satisfies it.
        /// </summary>
        IEnumerable Items { get; }

        LocationRect ViewPort { get; set; }
    }

    public interface IPushPinFrame : INotifyPropertyChanged
    {
        string Title { get; }
        string Text { get; }
        string ImageTag { get; }
        Location Location { get; }

        void Click();
    }
}
