/*
 * Drives a single page that collects weight, waist, optional front and side photos and a note.
 * When Next is pressed, it writes them in order, uploads weight progress and moves to the results
 * summary. The constructor builds the picker option lists and subscribes to the photo-taken
 * events. It then starts reading the member's latest stored weight and waist to preselect the
 * pickers, or falls back to the defaults when none is stored. The photo service raises the events
 * that fill the photo paths. Those paths, with the picker selections and NoteText, are the shared
 * state read by the save steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Events;
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Plugin.FirebaseAnalytics;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class WeightLossUpdatePageViewModel : ViewModelBase
    {
        /// <summary>
        /// decimal(lo, mid, hi, negative, scale): 400 with scale 1 is 40.0, and 3000 with scale 1
        /// is 300.0, so the picker spans 40.0 to 300.0 kg.
        /// </summary>
        public static decimal MinimumWeight = new decimal(400, 0, 0, false, 1);
        public static decimal MaximumWeight = new decimal(3000, 0, 0, false, 1);
        public static decimal DefaultWeight = new decimal(80);
        public static int MinimumWaist = 40;
        public static int MaximumWaist = 150;
        /// <summary>
        /// The waist picker covers 40 to 150 cm inclusive, giving 111 options.
        /// </summary>
        public static int DefaultWaist = 80;

        private readonly ICoreServices coreServices;
        private readonly IWeightMeasurementDataStore weightDataStore;
        private readonly IWaistMeasurementDataStore waistDataStore;
        private readonly IPhotoDetailDataStore photoDataStore;
        private readonly IWeightLossProgressDetailDataStore progressDataStore;
        private readonly INoteDataStore noteDataStore;
        private readonly IPhotoService _photoService;

        public WeightLossUpdatePageViewModel(ICoreServices coreServices, IWeightMeasurementDataStore weightDataStore,
            IWaistMeasurementDataStore waistDataStore, IPhotoDetailDataStore photoDataStore,
            IWeightLossProgressDetailDataStore progressDataStore, IPhotoService photoService,
            INoteDataStore noteDataStore) : base(coreServices)
        {
            this.coreServices = coreServices;
            this.weightDataStore = weightDataStore;
            this.waistDataStore = waistDataStore;
            this.photoDataStore = photoDataStore;
            this.progressDataStore = progressDataStore;
            this.noteDataStore = noteDataStore;
            _photoService = photoService;
            // Subscribing here means a photo taken while this view model exists updates its path
            // and visibility, whichever command started the capture.
            Events.GetEvent<FrontPhotoTakenEvent>().Subscribe(HandleFrontPhotoTakenEvent);
            Events.GetEvent<SidePhotoTakenEvent>().Subscribe(HandleSidePhotoTakenEvent);

            PopulateWeightOptions();

            PopulateWaistOptions();

            // The steps run strictly in sequence, so every store write finishes before
            // UploadWeightProgress is called, and navigation happens only after the upload
            // returns.
            NavigateNextRequested = new DelegateCommand(async () =>
            {
                await SaveWeight();
                await SaveWaist();
                await SavePhotos();
                await SaveNote();
                await UploadWeightProgress();
                await NavigateNext();
            });

            // The loads are not awaited, so the constructor returns while the stores are read. The
            // pickers are set later on the main thread.
            LoadWeight();
            LoadWaist();
        }

        /// <summary>
        /// The notes editor's text, saved as a Note, empty or not, before the upload sends the latest one.
        /// </summary>
        public string NoteText { get; set; }

        /// <summary>
        /// The widest of the front and side photo grids, kept by the page as they are sized.
        /// </summary>
        public double FrontAndSidePhotoGridWidth
        {
            get => frontAndSidePhotoGridWidth;
            set => SetProperty(ref frontAndSidePhotoGridWidth, value);
        }

        public string NotesEditorPlaceholderText =>
            Resources.Strings.WeightLossUpdateDescription + " " + Resources.Strings.HowAreYouFeeling;

        private void PopulateWeightOptions()
        {
            var weightOptions = new List<DecimalOption>();
            // decimal(1, 0, 0, false, 1) is 0.1. Decimal addition is exact, so the loop reaches
            // 300.0 exactly and yields 2601 options.
            var increment = new decimal(1, 0, 0, false, 1);

            for (var i = MinimumWeight; i <= MaximumWeight; i += increment)
                weightOptions.Add(CreateWeightOption(i));

            // The collection is assigned through the main-thread queue, so WeightOptions stays
            // null until that queued work runs.
            Device.BeginInvokeOnMainThread(() =>
                WeightOptions = new System.Collections.ObjectModel.ObservableCollection<DecimalOption>(weightOptions));

            // The photo commands are created here, so the front and side buttons only work once
            // PopulateWeightOptions has run.
            FrontPhotoRequested = new DelegateCommand(async () => { await _photoService.TakePhoto(PhotoSubject.Front); }
            );
            SidePhotoRequested = new DelegateCommand(async () => { await _photoService.TakePhoto(PhotoSubject.Side); });
        }

        private void PopulateWaistOptions()
        {
            var waistOptions = new List<IntegerOption>();
            const int increment = 1;

            for (var i = MinimumWaist; i <= MaximumWaist; i += increment) waistOptions.Add(CreateWaistOption(i));

            Device.BeginInvokeOnMainThread(() =>
                WaistOptions = new System.Collections.ObjectModel.ObservableCollection<IntegerOption>(waistOptions));
        }

        public ICommand NavigateNextRequested { get; }

        private async Task NavigateNext()
        {
            await Navigation.NavigateAsync("WeightLossResultsSummaryPage");
        }

        private static DecimalOption CreateWeightOption(decimal weight)
        {
            // F1 always shows one decimal place. For example, the default 80 becomes "80.0 kg" and
            // 72.5 becomes "72.5 kg".
            return new DecimalOption {Text = $"{weight:F1} kg", Value = weight};
        }

        public System.Collections.ObjectModel.ObservableCollection<DecimalOption> WeightOptions
        {
            get => weightOptions;
            set => SetProperty(ref weightOptions, value);
        }

        private static IntegerOption CreateWaistOption(int waist)
        {
            // For example, 80 gives "80 cm".
            return new IntegerOption {Text = $"{waist} cm", Value = waist};
        }

        public System.Collections.ObjectModel.ObservableCollection<IntegerOption> WaistOptions
        {
            get => waistOptions;
            set => SetProperty(ref waistOptions, value);
        }

        /// <summary>
        /// The pickers are given freshly created structs. Default value-type equality compares Text
        /// and Value, so such an option equals the matching list entry.
        /// </summary>
        public DecimalOption WeightPickerSelectedItem
        {
            get => weightPickerSelectedItem;
            set => SetProperty(ref weightPickerSelectedItem, value);
        }

        public IntegerOption WaistPickerSelectedItem
        {
            get => waistPickerSelectedItem;
            set => SetProperty(ref waistPickerSelectedItem, value);
        }

        public string FrontPhotoPath
        {
            get => frontPhotoPath;
            set => SetProperty(ref frontPhotoPath, value);
        }

        public bool FrontPhotoVisible
        {
            get => frontPhotoVisible;
            set => SetProperty(ref frontPhotoVisible, value);
        }

        public ICommand FrontPhotoRequested { get; set; }

        private void HandleFrontPhotoTakenEvent(MediaFile mediaFile)
        {
            // A null media file leaves the existing path and visibility unchanged.
            if (mediaFile == null) return;
            FrontPhotoPath = mediaFile.Path;
            FrontPhotoVisible = true;
        }

        public string SidePhotoPath
        {
            get => sidePhotoPath;
            set => SetProperty(ref sidePhotoPath, value);
        }

        public bool SidePhotoVisible
        {
            get => sidePhotoVisible;
            set => SetProperty(ref sidePhotoVisible, value);
        }

        public ICommand SidePhotoRequested { get; set; }

        private void HandleSidePhotoTakenEvent(MediaFile mediaFile)
        {
            if (mediaFile == null) return;
            SidePhotoPath = mediaFile.Path;
            SidePhotoVisible = true;
        }

        private async Task LoadWeight()
        {
            var measurements = await weightDataStore.GetAllAsync();
            // Only measurements whose Id equals MemberId count; the one with the newest CreatedOn
            // is used.
            var latestMeasurement = measurements.Where(measurement => measurement.Id == MemberId)
                .OrderByDescending(measurement => measurement.CreatedOn).FirstOrDefault();
            if (latestMeasurement == null)
            {
                Device.BeginInvokeOnMainThread(() => WeightPickerSelectedItem = CreateWeightOption(DefaultWeight));
                return;
            }

            WeightOptions.Where(option => option.Value == latestMeasurement.Weight).FirstOrDefault();
            Device.BeginInvokeOnMainThread(() =>
                WeightPickerSelectedItem = CreateWeightOption(latestMeasurement.Weight));
        }

        private async Task LoadWaist()
        {
            var measurements = await waistDataStore.GetAllAsync();
            var latestMeasurement = measurements.Where(measurement => measurement.Id == MemberId)
                .OrderByDescending(measurement => measurement.CreatedOn).FirstOrDefault();
            if (latestMeasurement == null)
            {
                Device.BeginInvokeOnMainThread(() => WaistPickerSelectedItem = CreateWaistOption(DefaultWaist));
                return;
            }

            WaistOptions.Where(option => option.Value == latestMeasurement.Size).FirstOrDefault();
            // As with weight, the stored size is turned into a new option rather than looked up in
            // WaistOptions.
            Device.BeginInvokeOnMainThread(() => WaistPickerSelectedItem = CreateWaistOption(latestMeasurement.Size));
        }

        private async Task SaveWeight()
        {
            var measurement = new WeightMeasurement
            {
                Id = MemberId,
                Weight = WeightPickerSelectedItem.Value
            };

            await weightDataStore.AddAsync(measurement);
            Device.BeginInvokeOnMainThread(() => CoreServices.Events.GetEvent<WeightLossDataUpdatedEvent>().Publish());
            // Only a positive weight logs an event, so a saved 0 from an unset picker is not
            // reported.
            if ( WeightPickerSelectedItem.Value > 0)
            {
                LogFirebaseEvent("Weight Entered");
            }
        }

         private void LogFirebaseEvent( string action)
        {
            // Any platform other than Android is reported as "iOS".
            var strDevice = "iOS";
            if (Device.RuntimePlatform == "Android")
            {
                strDevice = "Android";
            }
            // The parameters carry the profile's household id, the session environment, the action
            // name and the device type.
            var data = new Dictionary<string, object>
                {{"SetUserId", UserSession.UserProfile.HouseHoldIDObfuscated.ToString()},
                { "Environment", UserSession.Environment },
                { "Action", action},
                { "DeviceType", strDevice} };
            CrossFirebaseAnalytics.Current.LogEvent(EventName.SelectContent, data);
        }

        /// <summary>
        /// Unlike SaveWeight, this method publishes no update event and logs nothing.
        /// </summary>
        private async Task SaveWaist()
        {
            var measurement = new WaistMeasurement
            {
                Id = MemberId,
                Size = WaistPickerSelectedItem.Value
            };

            await waistDataStore.AddAsync(measurement);
        }

        private async Task UploadWeightProgress()
        {
            WeightProgressResponse response = await UserSession.UploadWeightProgress(MemberId);

            // A null response or a blank message stores nothing. Otherwise the message is kept as
            // the member's assessment.
            if (response == null || string.IsNullOrWhiteSpace(response.ProgressMessage)) return;

            var progress = new WeightLossProgressDetail
            {
                Id = MemberId,
                Assessment = response.ProgressMessage
            };

            await progressDataStore.AddAsync(progress);
        }

        private async Task SaveNote()
        {
            await noteDataStore.AddAsync(new Note { Id = MemberId, Text = NoteText ?? string.Empty });
        }

        private async Task SavePhotos()
        {
            // Each photo is stored only when its path is non-empty, so the photos are optional.
            if (!string.IsNullOrEmpty(FrontPhotoPath))
            {
                var photo = new PhotoDetail
                {
                    Id = MemberId,
                    Subject = PhotoSubject.Front,
                    Path = FrontPhotoPath
                };

                await photoDataStore.AddAsync(photo);
                // Each saved photo logs its own event, so saving both photos logs "Save Photo"
                // twice.
                LogFirebaseEvent("Save Photo");
            }

            if (!string.IsNullOrEmpty(SidePhotoPath))
            {
                var photo = new PhotoDetail
                {
                    Id = MemberId,
                    Subject = PhotoSubject.Side,
                    Path = SidePhotoPath
                };

                await photoDataStore.AddAsync(photo);
                LogFirebaseEvent("Save Photo");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<DecimalOption> weightOptions;
        private System.Collections.ObjectModel.ObservableCollection<IntegerOption> waistOptions;
        private DecimalOption weightPickerSelectedItem;
        private IntegerOption waistPickerSelectedItem;
        private string frontPhotoPath;
        private bool frontPhotoVisible;
        private string sidePhotoPath;
        private bool sidePhotoVisible;
        private double frontAndSidePhotoGridWidth;

        /// <summary>
        /// Picker item pairing the text shown with the kilogram value saved.
        /// </summary>
        public struct DecimalOption
        {
            public string Text { get; set; }

            public decimal Value { get; set; }
        }

        /// <summary>
        /// Picker item pairing the text shown with the centimetre value saved.
        /// </summary>
        public struct IntegerOption
        {
            public string Text { get; set; }

            public int Value { get; set; }
        }
    }
}
