/*
 * Read-only view of a frame's image URI, with change notification for URI updates.
 */
using System.ComponentModel;

namespace SolmeTix.Presentation
{
    public interface IImageFrame : IFrame, INotifyPropertyChanged
    {
        string Uri { get; }
    }
}
