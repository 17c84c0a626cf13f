// Stand-in for Plugin.Connectivity (CrossConnectivity, Abstractions.IConnectivity,
// ConnectivityChangedEventArgs, ConnectivityChangedEventHandler): reports the phone's network,
// which is on at start and which the phone (Stubs.Android.PhoneNetwork) switches through
// ConnectivityImplementation.OnNetworkChanged, as Android's connectivity broadcast does.
// ConnectivityChanged is raised when IsConnected flips.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public interface IConnectivity
    {
        bool IsConnected { get; }

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current => ConnectivityImplementation.Current;
    }

    public sealed class ConnectivityImplementation : IConnectivity
    {
        private readonly object _gate = new object();
        private bool _isConnected = true;

        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();

        public bool IsConnected
        {
            get { lock (_gate) return _isConnected; }
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        /// <summary>The phone's network went on or off; raises ConnectivityChanged when that flips IsConnected.</summary>
        public void OnNetworkChanged(bool isConnected)
        {
            lock (_gate)
            {
                if (_isConnected == isConnected)
                    return;
                _isConnected = isConnected;
            }

            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = isConnected });
        }
    }
}
