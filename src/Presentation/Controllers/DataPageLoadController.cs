/*
 * Controller that loads a DataPageVM's data, optionally from a cache first and then from the
 * server after a network check, driving the page's loading indicator, error panel and refreshable
 * frame. Bind wires the retry command and refresh events and, by default, starts a download.
 * StartDownload shows cached data when available, checks network status, then downloads and hands
 * the result to overridable hooks. The Refreshing flag is set by Refresh and cleared only when the
 * refreshable frame raises OnRefreshed; while it is true, cache reads are skipped and download
 * errors do not open the error panel.
 */
using System;
using System.Threading.Tasks;
using SolmeTix.Presentation.Frames;
using SolmeTix.Presentation.Frames.Extentions;
using SolmeTix.Services;
using SolmeTix.Utils;

namespace SolmeTix.Presentation.Controllers
{
	public abstract class DataPageLoadController<VM, DATA> : FrameController<VM> where VM : DataPageVM<DATA>
	{
		protected bool Refreshing { get; private set; }
		protected bool Cacheable { get; private set; }
        protected bool IgnoreNetworkStatus { get; set; }

		protected virtual bool DownloadDataOnBind { get { return true; } }

        protected virtual VirtuallyScrollableFrame ScrollableFrame { get { return null; } }

		public DataPageLoadController(): this(false)
		{
		}

		public DataPageLoadController(bool cacheable): base()
		{
			Cacheable = cacheable;
		}

		protected override void Bind()
		{
			// This retry handler only restarts the download; ShowDataLoadingError later replaces
			// it with one that also hides the panel first.
			Frame.DataLoadErrorPanel.RetryCommand.Execute = () => StartDownload ();

            this.DoWhenFrameWillExtendedBy<RefreshableFrame> (Frame, BecameRefreshable);

			if(DownloadDataOnBind) StartDownload();
		}

		protected abstract Task<DATA> DownloadData();

		protected virtual async void StartDownload(bool showIndicator = true)
		{
			if (showIndicator) ShowLoadingIndicator ();

			// Cached data is shown first, but the network download below still runs and replaces
			// it.
			if (Cacheable && !Refreshing) 
			{
				try
				{
					DATA data = await GetDataFromCache ();

                    // A cache result equal to default(DATA) per ValueEquator, such as null, counts
                    // as a miss and leaves the indicator visible for the download.
                    if (!ValueEquator<DATA>.IsEquals(data, default(DATA)))
					{
						HideLoadingIndicator ();
						OnDataLoadedFromCache (data);
					}
				}
				catch (Exception ex)
				{
					// This also catches the NotImplementedException from the default
					// GetDataFromCache, and the default handler ignores it, so loading continues
					// to the network.
					OnLoadFromCacheFailed (ex);
				}
			}

            NetworkStatus nStatus;
            try
            {
                nStatus = await Service<INetworkService>.GetInstance ().GetNetworkStatus ();
            }
            catch (Exception ex)
            {
                // A failed check is a failed load.
                HideLoadingIndicator ();

                if (Refreshing)
                {
                    EndRefresh (false);
                }

                OnDownloadFromServerFailed (ex);
                return;
            }

            // Unlike a download failure, a disconnected network shows the error panel even during
            // a refresh; IgnoreNetworkStatus skips this check.
            if (!IgnoreNetworkStatus && nStatus == NetworkStatus.Disconnected) 
			{
                HideLoadingIndicator();

                ShowDataLoadingError(NoNetworkConnectionError);

				if (Refreshing)
				{
					EndRefresh (false);
				}
			}
			else
			{
                try
                {
					// The scrollable frame is disabled for the duration of the download and
					// re-enabled on both the success and the failure path.
					if (ScrollableFrame != null)
					{
						ScrollableFrame.Enabled = false;
					}
					
					DATA data = await DownloadData();
					
					if (ScrollableFrame != null)
					{
						ScrollableFrame.Enabled = true;
					}
					
					HideLoadingIndicator ();
                    Frame.DataLoadErrorPanel.Hide();

					if (Refreshing)
					{
						EndRefresh (true);
					}

					OnDataDownloadedFromServer(data);
				}
				catch (Exception ex)
				{
                    if (ScrollableFrame != null)
					{
						ScrollableFrame.Enabled = true;
					}

					HideLoadingIndicator ();
					// The panel is hidden here, and OnDownloadFromServerFailed may show it again
					// with the exception message.
					Frame.DataLoadErrorPanel.Hide();

					if (Refreshing)
					{
						EndRefresh (false);
					}

					OnDownloadFromServerFailed (ex);
				}
			}
		}

		protected virtual Task<DATA> GetDataFromCache()
		{
			throw new NotImplementedException ("Method 'GetDataFromCache' must be overrided in cacheable controller");
		}

		protected virtual void OnDataLoadedFromCache(DATA data)
		{	
            Frame.Data.Value = data;
		}

		protected virtual void OnLoadFromCacheFailed(Exception ex)
		{
		}

		protected virtual void OnDataDownloadedFromServer(DATA data)
		{
            Frame.Data.Value = data;
                
            if (Cacheable)
            {
                // UpdateCache runs on a separate task that is not awaited, so the download path
                // completes without waiting for the cache write.
                Task.Factory.StartNew(() => UpdateCache(data));
            }
		}

		protected virtual void OnDownloadFromServerFailed(Exception ex)
		{
			if (!Refreshing)
			{
                ShowDataLoadingError (ex.Message);
			}
		}

		protected virtual void UpdateCache(DATA data)
		{
		}

		#region Refreshing

        private void BecameRefreshable(RefreshableFrame refreshable)
        {
            refreshable.OnRefreshStarted += Refresh;
            refreshable.OnRefreshed += OnRefreshed;

            this.RunWhenUnbind(() => 
            {
                refreshable.OnRefreshStarted -= Refresh;
                refreshable.OnRefreshed -= OnRefreshed;
            });
        }

		protected virtual void Refresh()
		{
			this.Refreshing = true;
			StartDownload (false);
		}

		private void EndRefresh(bool success)
		{
            // When As yields null there is no refreshable frame to notify.
            RefreshableFrame refreshable = Frame.As<RefreshableFrame> ();
            if(refreshable == null) return;
            refreshable.EndRefresh (success);
		}

		private void OnRefreshed(RefreshResultEnum result)
		{
            this.Refreshing = false;
		}

		#endregion

		#region Indicator

		protected virtual void ShowLoadingIndicator()
		{
			Frame.DataLoadingIndicator.Exists = true;
		}

		protected virtual void HideLoadingIndicator()
		{
			Frame.DataLoadingIndicator.Exists = false;
		}

		#region Strings

        protected virtual string NoNetworkConnectionError
        {
            get { return "Не удалось установить соединение с сервером"; }
        }

		#endregion

        #endregion

        #region DataLoadingError

        protected virtual void ShowDataLoadingError(string error)
        {
            Frame.DataLoadErrorPanel.RetryCommand.Execute = () => 
            {
                Frame.DataLoadErrorPanel.Hide();
                StartDownload();
            };

            Frame.DataLoadErrorPanel.Show(error, null);
        }

		#endregion
	}
	
}
