/*
 * Declares an image frame whose source is given by a read-only URI string.
 */
using System.ComponentModel;

namespace SolmeTix
{
    public interface IUriImageFrame : IFrame, INotifyPropertyChanged
    {
        string Uri { get; }
    }
}
