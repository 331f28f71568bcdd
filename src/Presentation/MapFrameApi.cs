/*
 * Map frame contract with a user location and tracking mode, a center, zoom level, aspect ratio
 * and viewport, and an untyped item collection. It raises change notifications. The tracking mode
 * is read-only here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;

namespace SolmeTix.Presentation
{
    public interface IMapFrame: IFrame, INotifyPropertyChanged
    {
        UserTrackingMode UserTrackingMode { get; }
        Location UserLocation { get; set; }

        Location Center { get; set;}
        int ZoomLevel { get; set;}

        double HeightToWidthAspect { get; set; }

        IEnumerable Items { get; }

        LocationRect ViewPort {get;set;}
    }

    public enum UserTrackingMode
    {
        None,
        Visualize,
        Follow,
    }
}
