/*
 * Maps Unity's Application.internetReachability to a NetworkStatus each time Check is called, and
 * raises Changed only when the connection kind or the speed flag differs from the stored value.
 * Before the first Check, Status reads as a default NetworkStatus. The first Check always raises
 * Changed, because nothing is stored yet, and passes that default as the old value.
 */
using System;
using Core.Network;
using Infra.Logging;
using UnityEngine;
using XLog;
using NetworkReachability = UnityEngine.NetworkReachability;

namespace Infra.Communication
{
    public class NetworkStatusMonitor : INetworkStatusMonitor
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("NetworkStatusMonitor");
        private NetworkStatus? _status;

        public NetworkStatus Status
        {
            get { return _status ?? new NetworkStatus(); }
            private set
            {
                if (!_status.HasValue ||
                    _status.Value.Connection != value.Connection ||
                    _status.Value.IsFast != value.IsFast)
                {
                    // Changed fires before _status is updated, so a handler that reads Status
                    // during the event still sees the old value.
                    Changed?.Invoke(_status ?? new NetworkStatus(), value);
                    _status = value;
                }
            }
        }

        public event Action<NetworkStatus, NetworkStatus> Changed;

        public void Check()
        {
            Log.Trace("check internet connection");
            Status = GetNetworkStatus();
        }

        private NetworkStatus GetNetworkStatus()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return new NetworkStatus(NetworkConnection.Cell, IsConnectionFast());
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return new NetworkStatus(NetworkConnection.WiFi, isFast: true);
                default:
                    return new NetworkStatus(NetworkConnection.Offline, isFast: false);
            }
        }

        private bool IsConnectionFast()
        {
            return true;
        }
    }
}
