// Stand-in for Xamarin.Essentials Permissions (always granted), DeviceDisplay (a 1080x2340
// phone), AppInfo (PhoneState.VersionName) and FileSystem (PhoneState.DataDirectory).
using System;
using System.Threading.Tasks;
using Android.App;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4,
    }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        public abstract class BasePermission
        {
            /// <summary>
            /// Every check and request gives Granted at once with no prompt, unlike the device,
            /// where a request shows a dialog and the user can deny it.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync()
            {
                return Task.FromResult(PermissionStatus.Granted);
            }

            public virtual Task<PermissionStatus> RequestAsync()
            {
                return Task.FromResult(PermissionStatus.Granted);
            }
        }

        public class Camera : BasePermission
        {
        }

        public class Photos : BasePermission
        {
        }
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340, 2.75);
    }

    public static class AppInfo
    {
        public static string VersionString => PhoneState.VersionName;

        public static Version Version => Version.TryParse(VersionString, out var version) ? version : new Version(1, 0);
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => PhoneState.DataDirectory;
    }
}
