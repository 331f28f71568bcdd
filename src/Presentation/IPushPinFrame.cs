/*
 * Map pin frame exposing title, text, image tag and location, plus a click action and change
 * notification.
 */
using System.ComponentModel;

namespace SolmeTix.Presentation
{
    public interface IPushPinFrame : INotifyPropertyChanged
    {
        string Title { get; }
        string Text { get; }
        string ImageTag { get; }
        Location Location { get; }
        void Click();
    }
}
