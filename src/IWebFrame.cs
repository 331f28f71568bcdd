/*
 * Declares a web view frame with a URL or raw content, plus callbacks that report when loading a
 * page starts, finishes or fails, each with its URI.
 */
using System;
using System.ComponentModel;

namespace SolmeTix
{
    public interface IWebFrame : IFrame, INotifyPropertyChanged
    {
        Uri Url { get; set; }
        string Content { get; set; }
        void PageLoadingStarted(Uri uri);
        void PageLoadingFinished(Uri uri);
        void PageLoadingFailed(Uri uri, Exception ex);
    }
}
