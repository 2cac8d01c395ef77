// Stand-in for Plugin.Media: the camera and the gallery hand back the file the phone's user names with CrossMedia.NextPhotoPath.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        private static string _nextPhotoPath;

        /// <summary>
        /// Stand-in hook (the phone's <c>photo FILE</c>): the file the next camera or gallery call returns,
        /// used once. Null means the user cancels, and the call returns null.
        /// </summary>
        public static string NextPhotoPath
        {
            get => Volatile.Read(ref _nextPhotoPath);
            set => Volatile.Write(ref _nextPhotoPath, value);
        }

        public static MediaImplementation Current { get; } = new MediaImplementation();

        internal static MediaFile TakeNextPhoto()
        {
            var path = Interlocked.Exchange(ref _nextPhotoPath, null);
            return path == null ? null : new MediaFile(path);
        }
    }

    public class MediaImplementation
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(CrossMedia.TakeNextPhoto());

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(CrossMedia.TakeNextPhoto());
    }
}

namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class StoreCameraMediaOptions
    {
        public bool? AllowCropping { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public bool SaveMetaData { get; set; } = true;
    }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;

        public bool SaveMetaData { get; set; } = true;
    }

    public class MediaPermissionException : Exception
    {
    }
}
