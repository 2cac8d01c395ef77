/*
 * Lets the user get a front or side photo from either the camera or the photo library, and hands
 * the result to the rest of the app through Prism events rather than a return value. TakePhoto
 * shows an action sheet whose buttons start TakeCameraImage or TakeMediaLibraryImage. Each checks
 * the matching permission, requests it if needed, then captures or picks an image and publishes
 * FrontPhotoTakenEvent or SidePhotoTakenEvent with it. Capture failures are logged and shown as an
 * error alert.
 */
using System;
using DradaLio.Events;
using DradaLio.Models;
using DradaLio.Services.Logging;
using DradaLio.Views;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using DradaLio.Resources;
using System.Threading.Tasks;

namespace DradaLio.Services
{
    public class PhotoService : IPhotoService
    {

        private readonly IPageDialogService _pageDialog;
        private readonly IEventAggregator _events;
        private readonly ILogger _logger;

        public PhotoService(IPageDialogService pageDialog, IEventAggregator events, ILogger logger)
        {
            _pageDialog = pageDialog;
            _events = events;
            _logger = logger;
            // Blocks the constructor until the media plugin has finished initializing, so
            // TakePhotoAsync and PickPhotoAsync are only reached on an initialized plugin.
            var initializeTask = CrossMedia.Current.Initialize();
            Task.WaitAll(initializeTask);

        }

        public async Task<PermissionStatus> CheckPermissionsForCamera()
        {
            var cameraPermissions = PermissionStatus.Unknown;

            try
            {
                cameraPermissions = await Permissions.CheckStatusAsync<Permissions.Camera>();

                return cameraPermissions;
            }
            catch (TaskCanceledException)
            {
                // The status is assigned only after CheckStatusAsync completes, so on cancellation
                // it is still Unknown and is reported as Denied. Callers then go on to request the
                // permission.
                if (cameraPermissions == PermissionStatus.Unknown)
                    cameraPermissions = PermissionStatus.Denied;
                return cameraPermissions;
            }



        }

        public async Task<PermissionStatus> CheckPermissionsForPhotos()
        {

            var photoPermissions = PermissionStatus.Unknown;


            try
            {
                photoPermissions = await Permissions.CheckStatusAsync<Permissions.Photos>();

                return photoPermissions;
            }
            catch (TaskCanceledException)
            {

                // As in the camera check, a cancelled check yields Denied.
                if (photoPermissions == PermissionStatus.Unknown)
                    photoPermissions = PermissionStatus.Denied;
                return photoPermissions;
            }

        }

        public async Task TakePhoto(PhotoSubject subject)
        {
            // Unknown becomes Front only here. Calling TakeCameraImage directly with Unknown
            // publishes a side photo, while TakeMediaLibraryImage publishes a front one.
            if (subject == PhotoSubject.Unknown)
                subject = PhotoSubject.Front;

            // The buttons start async void methods, so this task completes when the sheet closes,
            // not when the photo is ready. Results arrive only through the published events.
            await _pageDialog.DisplayActionSheetAsync(
                                    Strings.FromCameraOrRoll,
                                    ActionSheetButton.CreateButton(Strings.Camera, () =>
                                     {
                                         TakeCameraImage(subject);
                                     }),
                                    ActionSheetButton.CreateButton(Strings.Roll, () =>
                                    {
                                        TakeMediaLibraryImage(subject);
                                    }),
                                    ActionSheetButton.CreateCancelButton(Strings.Cancel));
        }

        public async void TakeCameraImage(PhotoSubject subject)
        {
            // The permission is requested only when the check is not Granted, and the method
            // returns after the denial alert if the request is also refused.
            if (await CheckPermissionsForCamera() != PermissionStatus.Granted)
                if (await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
                {
                    await _pageDialog.DisplayAlertAsync(Strings.Denied, Strings.BegForCameraAccess, Strings.MaybeLater);
                    return;
                }

            try
            {
                var photo = await CrossMedia.Current.TakePhotoAsync(
                    new StoreCameraMediaOptions
                    {
                        AllowCropping = true,
                        CompressionQuality = 75,
                        SaveMetaData = false
                    });

                // Only Front goes to FrontPhotoTakenEvent; Side and any other value publish
                // SidePhotoTakenEvent.
                if (subject == PhotoSubject.Front)
                    _events.GetEvent<FrontPhotoTakenEvent>().Publish(photo);
                else
                    _events.GetEvent<SidePhotoTakenEvent>().Publish(photo);
            }
            catch (Exception ex)
            {
                DisplayAndLogErrorAlertAsync(ex);
            }

        }

        public async void TakeMediaLibraryImage(PhotoSubject subject)
        {
            if (await CheckPermissionsForPhotos() != PermissionStatus.Granted)
                if (await Permissions.RequestAsync<Permissions.Photos>() != PermissionStatus.Granted)
                {
                    await _pageDialog.DisplayAlertAsync(Strings.Denied, Strings.BegForCameraAccess, Strings.MaybeLater);
                    return;
                }

            try
            {
                var photo = await CrossMedia.Current.PickPhotoAsync(
                            new PickMediaOptions
                            {
                                CompressionQuality = 75,
                                SaveMetaData = false
                            });

                // This is the reverse of the camera path: only Side goes to SidePhotoTakenEvent,
                // and every other value goes to FrontPhotoTakenEvent.
                if (subject == PhotoSubject.Side)
                    _events.GetEvent<SidePhotoTakenEvent>().Publish(photo);
                else
                    _events.GetEvent<FrontPhotoTakenEvent>().Publish(photo);
            }
            catch (Exception ex)
            {
                await DisplayAndLogErrorAlertAsync(ex);
            }

        }

        /// <summary>
        /// Logs first, so the exception is recorded before the generic error dialog is awaited.
        /// </summary>
        private async Task DisplayAndLogErrorAlertAsync(Exception exception)
        {
            _logger.LogException(exception);
            await _pageDialog.DisplayAlertAsync(Strings.Error, Strings.AnErrorOccurredMessage, Strings.Dismiss);
        }

    }
}
