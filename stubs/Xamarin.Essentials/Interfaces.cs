// Stand-in for the Xamarin.Essentials.Interfaces package: the interfaces the app injects and
// the implementations its container registers, each handing on to the static classes.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials.Interfaces
{
    public interface IAppInfo
    {
        string VersionString { get; }

        Version Version { get; }
    }

    public interface IVersionTracking
    {
        string CurrentVersion { get; }
    }

    public interface IFileSystem
    {
        string AppDataDirectory { get; }
    }

    public interface IBrowser
    {
        Task OpenAsync(string uri);

        Task OpenAsync(Uri uri);

        Task OpenAsync(string uri, BrowserLaunchMode launchMode);

        Task OpenAsync(Uri uri, BrowserLaunchMode launchMode);
    }

    public interface IConnectivity
    {
        NetworkAccess NetworkAccess { get; }

        IEnumerable<ConnectionProfile> ConnectionProfiles { get; }

        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public class AppInfoImplementation : IAppInfo
    {
        public string VersionString => AppInfo.VersionString;

        public Version Version => AppInfo.Version;
    }

    public class VersionTrackingImplementation : IVersionTracking
    {
        /// <summary>
        /// Only CurrentVersion is present here, with no first-launch or version history that
        /// Essentials' VersionTracking keeps.
        /// </summary>
        public string CurrentVersion => AppInfo.VersionString;
    }

    public class FileSystemImplementation : IFileSystem
    {
        public string AppDataDirectory => FileSystem.AppDataDirectory;
    }

    public class BrowserImplementation : IBrowser
    {
        public Task OpenAsync(string uri) => Browser.OpenAsync(uri);

        public Task OpenAsync(Uri uri) => Browser.OpenAsync(uri);

        public Task OpenAsync(string uri, BrowserLaunchMode launchMode) => Browser.OpenAsync(uri, launchMode);

        public Task OpenAsync(Uri uri, BrowserLaunchMode launchMode) => Browser.OpenAsync(uri, launchMode);
    }

    public class ConnectivityImplementation : IConnectivity
    {
        public NetworkAccess NetworkAccess => Connectivity.NetworkAccess;

        public IEnumerable<ConnectionProfile> ConnectionProfiles => Connectivity.ConnectionProfiles;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add => Connectivity.ConnectivityChanged += value;
            remove => Connectivity.ConnectivityChanged -= value;
        }
    }
}
