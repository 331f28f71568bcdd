/*
 * Exposes an image frame as a byte array, with nullable dimensions and property-change
 * notification.
 */
using System.ComponentModel;

namespace SolmeTix.Presentation
{
    public interface IByteArrayImageFrame : IFrame, INotifyPropertyChanged
    {
        byte[] Data { get; }
        bool LowQuality { get; }
        int? Width { get; }
        int? Height { get; }
    }
}
