/*
 * Describes a frame that exposes raw image bytes, a low-quality flag and optional dimensions, and
 * raises property-change notifications.
 */
using System.ComponentModel;

namespace SolmeTix;

public interface IByteArrayImageFrame : IFrame, INotifyPropertyChanged
{
    byte[] Data { get; }
    bool LowQuality { get; }
    int? Width { get; }
    int? Height { get; }
}
