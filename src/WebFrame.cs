/*
 * Describes a web view's content, either a Url or a Content string, and holds three optional
 * callbacks for the stages of page loading. The explicit IWebFrame methods forward each loading
 * stage to these callbacks, so a handler can be swapped at any time by setting its property. Every
 * property raises PropertyChanged only when its value differs.
 */
using System;

namespace SolmeTix
{
    public class WebFrame : Frame, IWebFrame
    {
        private Uri _url;

        public Uri Url
        {
            get { return this._url; }
            set
            {
                // Uri's equality operator compares the addresses, so setting an equal Uri raises
                // nothing.
                if (this._url == value)
                    return;
                this._url = value;
                FirePropertyChanged(nameof(Url));
            }
        }

        private string _content;

        public string Content
        {
            get { return this._content; }
            set
            {
                if (this._content == value)
                    return;
                this._content = value;
                FirePropertyChanged(nameof(Content));
            }
        }

        private Action<Uri, Exception> _pageLoadingFailed;

        public Action<Uri, Exception> PageLoadingFailed
        {
            get { return this._pageLoadingFailed; }
            set
            {
                // Delegates compare by target and method, so reassigning the same handler raises
                // nothing.
                if (this._pageLoadingFailed == value)
                    return;
                this._pageLoadingFailed = value;
                FirePropertyChanged(nameof(PageLoadingFailed));
            }
        }

        private Action<Uri> _pageLoadingFinished;

        public Action<Uri> PageLoadingFinished
        {
            get { return this._pageLoadingFinished; }
            set
            {
                if (this._pageLoadingFinished == value)
                    return;
                this._pageLoadingFinished = value;
                FirePropertyChanged(nameof(PageLoadingFinished));
            }
        }

        private Action<Uri> _pageLoadingStarted;

        public Action<Uri> PageLoadingStarted
        {
            get { return this._pageLoadingStarted; }
            set
            {
                if (this._pageLoadingStarted == value)
                    return;
                this._pageLoadingStarted = value;
                FirePropertyChanged(nameof(PageLoadingStarted));
            }
        }


        /// <summary>
        /// Does nothing when no handler is set.
        /// </summary>
        void IWebFrame.PageLoadingFailed(Uri uri, Exception ex)
        {
            PageLoadingFailed?.Invoke(uri, ex);
        }

        void IWebFrame.PageLoadingFinished(Uri uri)
        {
            PageLoadingFinished?.Invoke(uri);
        }

        void IWebFrame.PageLoadingStarted(Uri uri)
        {
            PageLoadingStarted?.Invoke(uri);
        }
    }
}
