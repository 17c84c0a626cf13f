// Stand-in for Plugin.Connectivity (CrossConnectivity, Abstractions.IConnectivity,
// ConnectivityChangedEventArgs, ConnectivityChangedEventHandler) over
// System.Net.NetworkInformation. IsConnected is true when any network interface other than
// loopback is up, or when the loopback interface is up: the app's servers run on 127.0.0.1
// here, so loopback alone is a working connection. ConnectivityChanged is raised from
// NetworkChange.NetworkAvailabilityChanged / NetworkAddressChanged when IsConnected flips.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public interface IConnectivity : IDisposable
    {
        bool IsConnected { get; }

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> Implementation = new Lazy<IConnectivity>(() => new NetworkConnectivity());

        public static IConnectivity Current => Implementation.Value;

        private sealed class NetworkConnectivity : IConnectivity
        {
            private readonly object _gate = new object();
            private ConnectivityChangedEventHandler _handlers;
            private bool _lastState;
            private bool _listening;

            public bool IsConnected
            {
                get
                {
                    try
                    {
                        if (NetworkInterface.GetIsNetworkAvailable())
                            return true;
                        return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                            n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus != OperationalStatus.Down);
                    }
                    catch (NetworkInformationException)
                    {
                        return false;
                    }
                }
            }

            public event ConnectivityChangedEventHandler ConnectivityChanged
            {
                add
                {
                    lock (_gate)
                    {
                        _handlers += value;
                        if (!_listening)
                        {
                            _lastState = IsConnected;
                            NetworkChange.NetworkAvailabilityChanged += OnNetworkChanged;
                            NetworkChange.NetworkAddressChanged += OnNetworkChanged;
                            _listening = true;
                        }
                    }
                }
                remove
                {
                    lock (_gate)
                    {
                        _handlers -= value;
                        if (_handlers == null && _listening)
                        {
                            NetworkChange.NetworkAvailabilityChanged -= OnNetworkChanged;
                            NetworkChange.NetworkAddressChanged -= OnNetworkChanged;
                            _listening = false;
                        }
                    }
                }
            }

            public void Dispose()
            {
            }

            private void OnNetworkChanged(object sender, EventArgs e)
            {
                ConnectivityChangedEventHandler handlers;
                bool state;
                lock (_gate)
                {
                    state = IsConnected;
                    if (state == _lastState)
                        return;
                    _lastState = state;
                    handlers = _handlers;
                }
                handlers?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = state });
            }
        }
    }
}
