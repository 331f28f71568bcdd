using System;

namespace SolmeTix
{
    /// <summary>
    /// Carrier and WiFi tell apart the kind of an active connection. Unknown is the first member
    /// and so the default value.
    /// </summary>
    public enum NetworkStatus { Unknown, Disconnected, Carrier, WiFi };
}

namespace SolmeTix.Services
{
    public interface INetworkService
    {
        /// <summary>
        /// Запрашимает состояние подключения к сети
        /// </summary>
		System.Threading.Tasks.Task<NetworkStatus> GetNetworkStatus();
        /// <summary>
        /// Gives the last status without a new query, for callers that can't await
        /// GetNetworkStatus.
        /// </summary>
        NetworkStatus LastKnownNetworkStatus { get; }
        /// <summary>
        /// Событие, уведомляющее об изменении состояния подключения к сети
        /// </summary>
        event Action NetworkStatusChanged;
    }
}

namespace SolmeTix.Presentation
{
	/// <summary>
	/// Page that loads Data, with its own loading indicator and an error panel for failed loads.
	/// </summary>
	public interface IDataPageVM : IPageVM
	{
		Object Data { get; }
		IFrame DataLoadingIndicator { get; }
		IErrorPanelFrame DataLoadErrorPanel { get; }
	}

	public interface IProcessPageVM : IPageVM
	{
		IFrame ProcessIndicator { get; }
		IErrorPanelFrame ProcessErrorPanel { get; }
	}
}
