// Stand-in for the phone's network (part of the Android stand-in): on at start; the host switches it
// ("network off|on") and tells Plugin.Connectivity's stand-in, as Android's connectivity broadcast
// does. While it is off no connection leaves the phone: HttpClient's default proxy is then a
// loopback port where nothing listens, so connections are refused as on a phone without a network.
// The servers (the backend stand-in) keep running.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Plugin.Connectivity;

namespace Stubs.Android
{
    public static class PhoneNetwork
    {
        private static readonly Lazy<Socket> Nowhere = new Lazy<Socket>(() =>
        {
            // Bound and never listening: connecting to it is refused, and no one else can take the port.
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            return socket;
        });

        public static bool IsOn => ConnectivityImplementation.Current.IsConnected;

        /// <summary>The network as at the phone's start (on); call before the app makes its first connection.</summary>
        public static void Reset()
        {
            HttpClient.DefaultProxy = new OffProxy();
            Switch(true);
        }

        public static void Switch(bool on) => ConnectivityImplementation.Current.OnNetworkChanged(on);

        private sealed class OffProxy : IWebProxy
        {
            public ICredentials Credentials { get; set; }

            public Uri GetProxy(Uri destination) => new Uri("http://" + Nowhere.Value.LocalEndPoint);

            public bool IsBypassed(Uri host) => IsOn;
        }
    }
}
