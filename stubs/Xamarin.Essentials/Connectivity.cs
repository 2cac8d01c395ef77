// Stand-in for Xamarin.Essentials.Connectivity: reports the phone's network switch.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4,
    }

    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4,
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        private static volatile NetworkAccess _networkAccess = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => _networkAccess;

        /// <summary>On Wi-Fi while the network is on; no profile while it is off.</summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            _networkAccess == NetworkAccess.None ? new ConnectionProfile[0] : new[] { ConnectionProfile.WiFi };

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// Stand-in hook (the phone's "network on|off"): changes the state and, if it changed,
        /// raises ConnectivityChanged on the main looper.
        /// </summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (_networkAccess == access)
            {
                return;
            }
            _networkAccess = access;
            var args = new ConnectivityChangedEventArgs(access, ConnectionProfiles);
            Looper.MainLooper.Post(() => ConnectivityChanged?.Invoke(null, args));
        }
    }
}
