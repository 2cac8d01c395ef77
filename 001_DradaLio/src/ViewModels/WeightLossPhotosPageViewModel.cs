/*
 * View model for a page where the user takes front and side photos before moving on to the weight
 * loss results. The photo commands only ask the photo service to take a picture; the results come
 * back through the front and side photo events, whose handlers set the path and visibility
 * properties the view binds to. Next saves each photo that has a path, then uploads the weight
 * goal and navigates, while Skip does the last two steps without saving.
 */
using DradaLio.Events;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;
using System.Windows.Input;
using Device = Xamarin.Forms.Device;
using System;
using DradaLio.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.FirebaseAnalytics;
using System.Collections.Generic;

namespace DradaLio.ViewModels
{
    public class WeightLossPhotosPageViewModel : ViewModelBase
    {
        readonly ICoreServices coreServices;        
        readonly IPhotoDetailDataStore measurementDataStore;
        readonly IPhotoService _photoService;

        private string frontPhotoPath;
        private bool frontPhotoVisible;
        private string sidePhotoPath;
        private bool sidePhotoVisible;

        public WeightLossPhotosPageViewModel(ICoreServices coreServices, IPhotoDetailDataStore measurementDataStore, IPhotoService photoService) : base(coreServices)
        {
            this.coreServices = coreServices;
            this.measurementDataStore = measurementDataStore;
            _photoService = photoService;
            // Photo results arrive through these subscriptions rather than as the return value of
            // TakePhoto, so these handlers are the only place the constructor wires the paths to
            // be filled.
            this.Events.GetEvent<FrontPhotoTakenEvent>().Subscribe(HandleFrontPhotoTakenEvent);
            this.Events.GetEvent<SidePhotoTakenEvent>().Subscribe(HandleSidePhotoTakenEvent);
            FrontPhotoRequested = new DelegateCommand(async () =>
            {
                await _photoService.TakePhoto(PhotoSubject.Front);
            });
            SidePhotoRequested = new DelegateCommand(async () =>
            {
                await _photoService.TakePhoto(PhotoSubject.Side);
            });
            // Skip leaves any photo already taken unsaved, yet still uploads the weight goal
            // before leaving the page.
            NavigateSkipRequested = new DelegateCommand(async () =>
            {
                await UploadWeightGoal();
                await NavigateNext();
            });
            // Each step is awaited in turn, so navigation happens only after saving and uploading
            // finish; an exception in SavePhotos stops the upload and the navigation.
            NavigateNextRequested = new DelegateCommand(async () =>
            {
                await SavePhotos();
                await UploadWeightGoal();
                await NavigateNext();
            });
        }

        /// <summary>
        /// A null result is ignored, so an earlier side photo and its visibility stay as they were.
        /// </summary>
        private void HandleSidePhotoTakenEvent(MediaFile mediaDetails)
        {
            if (mediaDetails == null)
                return;

            SidePhotoPath = mediaDetails.Path;
            SidePhotoVisible = true;
        }

        /// <summary>
        /// Same handling as the side photo, but for the front photo properties.
        /// </summary>
        private void HandleFrontPhotoTakenEvent(MediaFile mediaDetails)
        {
            if (mediaDetails == null)
                return;

            FrontPhotoPath = mediaDetails.Path;
            FrontPhotoVisible = true;
        }

        /// <summary>
        /// Uploads the goal held in UserSession for the current MemberId.
        /// </summary>
        private async Task UploadWeightGoal()
        {
            await UserSession.UploadWeightGoal(MemberId);
        }

        #region Command Handlers and helper methods
        /// <summary>
        /// SetProperty raises change notification for the bound view; a non-empty value here is
        /// what SavePhotos uses to decide whether to store the front photo.
        /// </summary>
        public string FrontPhotoPath
        {
            get { return frontPhotoPath; }
            set { SetProperty(ref this.frontPhotoPath, value); }
        }

        public bool FrontPhotoVisible
        {
            get { return frontPhotoVisible; }
            set { SetProperty(ref this.frontPhotoVisible, value); }
        }

        public ICommand FrontPhotoRequested { get; private set; }

        private async Task TakeFrontPhoto()
        {
            MediaFile mediaDetails = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() { });

        }

        public string SidePhotoPath
        {
            get { return sidePhotoPath; }
            set { SetProperty(ref this.sidePhotoPath, value); }
        }

        public bool SidePhotoVisible
        {
            get { return sidePhotoVisible; }
            set { SetProperty(ref this.sidePhotoVisible, value); }
        }

        public ICommand SidePhotoRequested { get; private set; }

        private async Task TakeSidePhoto()
        {
            MediaFile mediaDetails = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() { });

        }
        public ICommand NavigateSkipRequested { get; private set; }

        public ICommand NavigateNextRequested { get; private set; }

        private async Task NavigateNext()
        {
            // Navigates by page name, relative to the current page.
            await Navigation.NavigateAsync($"WeightLossResultsPage");
        }

        #endregion
        #region Command Handlers and helper methods        

        /// <summary>
        /// Each photo is stored only when its path is non-empty, with MemberId as Id and Subject
        /// telling front from side. With no photos taken nothing is stored, logged or published;
        /// with both taken the sequence runs twice, giving two analytics events and two update
        /// events.
        /// </summary>
        private async Task SavePhotos()
        {
            // SAVE FRONT IMAGE TO DATABASE
            if (!string.IsNullOrEmpty(FrontPhotoPath))
            {
                var memberDetail = new PhotoDetail
                {
                    Id = this.MemberId,
                    Subject = PhotoSubject.Front,
                    Path = FrontPhotoPath
                };
                // Adding Image To Local database
                await measurementDataStore.AddAsync(memberDetail); 
                LogFirebaseEvent("Save Photo");
                // The update event is queued onto the UI thread and not awaited, so SavePhotos can
                // return before subscribers run.
                Device.BeginInvokeOnMainThread(() =>
                {
                    CoreServices.Events.GetEvent<WeightLossDataUpdatedEvent>().Publish();
                });
            }

            // SAVE SIDE IMAGE TO DATABASE
            if (!string.IsNullOrEmpty(SidePhotoPath))
            {
                // Built the same way as the front record, differing only in Subject and Path.
                var memberDetail = new PhotoDetail
                {
                    Id = this.MemberId,
                    Subject = PhotoSubject.Side,
                    Path = SidePhotoPath
                };
                // Adding Image To Local database
                await measurementDataStore.AddAsync(memberDetail); 
                LogFirebaseEvent("Save Photo");
                Device.BeginInvokeOnMainThread(() =>
                {
                    CoreServices.Events.GetEvent<WeightLossDataUpdatedEvent>().Publish();
                });
            }
        }
        #endregion

        /// <summary>
        /// Logs an analytics event carrying the user, environment, the given action and the device
        /// platform.
        /// </summary>
        private void LogFirebaseEvent(string action)
        {
            // Any runtime platform other than Android is reported as iOS.
            string deviceType = "iOS";

            if (Device.RuntimePlatform == "Android")
            {
                deviceType = "Android";
            }

            //Analytics
            Dictionary<string, object> param_dictionary = new Dictionary<string, object>
                {
                    { "SetUserId", UserSession.UserProfile.HouseHoldIDObfuscated.ToString() },
                    { "Environment", UserSession.Environment},
                    { "Action",  action},
                    { "DeviceType", deviceType },
                };

            // Every action is logged under the SelectContent event name, with the action text
            // telling events apart.
            CrossFirebaseAnalytics.Current.LogEvent(EventName.SelectContent, param_dictionary);
        }
    }
}
