/*
 * Stands in for the network service by reporting WiFi from both the async query and the cached
 * property.
 */
using System;
using System.Threading.Tasks;

namespace SolmeTix.Fakes
{
    public class FakeNetworkService : Services.INetworkService
    {
        /// <summary>
        /// Handlers are dropped on add, so this event never fires.
        /// </summary>
        public event Action NetworkStatusChanged
        {
            add
            {
            }

            remove
            {
            }
        }

        public Task<NetworkStatus> GetNetworkStatus()
        {
            return Task.Factory.StartNew(() =>
            {
                return NetworkStatus.WiFi;
            });
        }

        public NetworkStatus LastKnownNetworkStatus
        {
            get
            {
                return NetworkStatus.WiFi;
            }
        }
    }
}
