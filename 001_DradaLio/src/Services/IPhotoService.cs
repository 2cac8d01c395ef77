using System.Threading.Tasks;
using DradaLio.Models;
using Xamarin.Essentials;

namespace DradaLio.Services
{
    /// <summary>
    /// Defines an abstraction for a strategy, which enables us to implement different concrete implementations
    /// for each platform we need to support. This couples different implementations at runtime, so that a
    /// call is routed to the right implementation.  It utilizes the interface adapter pattern,
    /// helping us to wrap a common implementation given a specific implementations that may vary.
    /// Since this class is accessed via dependency injection, Prism binds our calls to the 
    /// correct instance of the implementation per platform and not the abstraction, until that 
    /// moment in time.
    /// </summary>
    public interface IPhotoService
    {
        /// <summary>
        /// Asynchronous entry point; the two void methods below start capture without awaiting a
        /// result.
        /// </summary>
        Task TakePhoto(PhotoSubject subject);

        /// <summary>
        /// Check CheckPermissionsForCamera before calling.
        /// </summary>
        void TakeCameraImage(PhotoSubject subject);

        /// <summary>
        /// Check CheckPermissionsForPhotos before calling.
        /// </summary>
        void TakeMediaLibraryImage(PhotoSubject subject);

        /// <summary>
        /// Uses the Xamarin.Essentials PermissionStatus.
        /// </summary>
        Task<PermissionStatus> CheckPermissionsForCamera();

        Task<PermissionStatus> CheckPermissionsForPhotos();
    }
}
