/*
 * Builds a dated progress timeline for the current member from progress photos, waist measurements
 * and weight measurements. Each source is first reduced to at most one entry per calendar day.
 * Weigh-in days then drive the merge, each picking up the same day's waist value and photos.
 * RaiseIsActiveChanged sets IsLoading around each load. A PropertyChanged handler turns IsLoading
 * changes into visibility and help text, and a CollectionChanged handler keeps AnyPhotos in step
 * with the list. Loading errors are logged rather than thrown.
 */
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.Services.Logging;
using DradaLio.StaticExtensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DradaLio.ViewModels
{
    public class ProgressGalleryPageViewModel : ViewModelBase
    {
        private readonly IMemberDetailsDataService _memberDetailsDataService;
        private readonly IWaistMeasurementDataStore _waistMeasurementDataStore;
        private readonly IWeightMeasurementDataStore _weightMeasurementDataStore;
        private bool _anyPhotos;
        private bool _isLoading;
        private bool _photosCollectionIsVisible;
        private string _helpText;

        public bool AnyPhotos
        {
            get => _anyPhotos;
            set => SetProperty(ref _anyPhotos, value);
        }

        public PhotoDetail SelectedMoment { get; set; }

        public ObservableCollection<ProgressGalleryPhotoAndDetail> PhotosAndDetailsList { get; set; } = new();

        public ProgressGalleryPageViewModel(
            ICoreServices coreServices,
            IMemberDetailsDataService memberDetailsDataService,
            IWaistMeasurementDataStore waistMeasurementDataStore,
            IWeightMeasurementDataStore weightMeasurementDataStore) : base(coreServices)
        {
            _memberDetailsDataService = memberDetailsDataService;
            _waistMeasurementDataStore = waistMeasurementDataStore;
            _weightMeasurementDataStore = weightMeasurementDataStore;

            // AnyPhotos is true whenever the list holds any entry, including a weigh-in with no
            // photo.
            PhotosAndDetailsList.CollectionChanged += (sender, args) =>
            {
                AnyPhotos = PhotosAndDetailsList.Any();
            };


            // Only IsLoading changes are handled. The list's collection events update AnyPhotos
            // before IsLoading returns to false, so the final check sees the loaded data. For
            // example, a load with no entries hides the collection and shows the no-photos text.
            PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(IsLoading))
                {
                    PhotosCollectionIsVisible = AnyPhotos && !IsLoading;
                    if (IsLoading)
                    {
                        HelpText = Resources.Strings.Loading;
                    }
                    if (!AnyPhotos && !IsLoading)
                    {
                        HelpText = Resources.Strings.ProgressGalleryNoPhotosTaken;
                    }
                }
            };
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool PhotosCollectionIsVisible
        {
            get { return _photosCollectionIsVisible; }
            set { SetProperty(ref _photosCollectionIsVisible, value); }
        }

        public string HelpText
        {
            get { return _helpText; }
            set { SetProperty(ref _helpText, value); }
        }

        public async Task LoadProgress()
        {
            try
            {
                // Clearing first raises CollectionChanged, so AnyPhotos is false until the reload
                // adds entries.
                PhotosAndDetailsList.Clear();

                var memberPhotos = await _memberDetailsDataService.LoadMemberProgressPhotos();
                // Both stores are queried by the member ID as a string. Without a loaded
                // UserProfile this throws, and the catch below logs the exception.
                var waistMeasurements = await _waistMeasurementDataStore.GetAllForMemberIdAsync(UserSession.UserProfile.MemberID.ToString());
                var weightMeasurements = await _weightMeasurementDataStore.GetAllForMemberIdAsync(UserSession.UserProfile.MemberID.ToString());

                List<ProgressGalleryPhotoAndDetail> weighIns = (new());
                List<ProgressGalleryPhotoAndDetail> waistMeasurementsFlattened = (new());
                List<ProgressGalleryPhotoAndDetail> photos = (new());

                // Sorting newest first means the per-day check keeps the latest reading of each
                // day: readings of 80.1 at 08:00 and 79.8 at 19:00 on one day keep only 79.8.
                var weighInsUnflattened = weightMeasurements.OrderByDescending(orderby => orderby.CreatedOn).ToList();
                foreach (var x in weighInsUnflattened)
                {
                    var potentialNewProgressPoint = new ProgressGalleryPhotoAndDetail
                    {
                        Date = x.CreatedOn.DateTime,
                        Weight = x.Weight.ToString(),
                    };
                    // Comparing Date.Date drops the time of day, so each day is matched by a
                    // linear scan of the entries kept so far.
                    if (!weighIns.Where(a => a.Date.Date == potentialNewProgressPoint.Date.Date).Any())
                    {
                        weighIns.Add(potentialNewProgressPoint);
                    }
                }
                var waistMeasurementsUnflattened = waistMeasurements.OrderByDescending(orderby => orderby.CreatedOn).ToList();
                foreach (var x in waistMeasurementsUnflattened)
                {
                    var potentialNewProgressPoint = new ProgressGalleryPhotoAndDetail
                    {
                        Date = x.CreatedOn.DateTime,
                        Waist = x.Size.ToString(),
                    };
                    if (!waistMeasurementsFlattened.Where(a => a.Date.Date == potentialNewProgressPoint.Date.Date).Any())
                    {
                        waistMeasurementsFlattened.Add(potentialNewProgressPoint);
                    }
                }
                // Photos are not sorted, so the first entry returned for a day is the one kept.
                foreach (var x in memberPhotos)
                {
                    var potentialNewProgressPoint = new ProgressGalleryPhotoAndDetail
                    {
                        Date = x.Date,
                        Front = x.Front,
                        Side = x.Side
                    };
                    if (!photos.Where(a => a.Date.Date == potentialNewProgressPoint.Date.Date).Any())
                    {
                        photos.Add(potentialNewProgressPoint);
                    }
                }

                List<ProgressGalleryPhotoAndDetail> allUnorderedItems = new();


                // Merge the datasets by day
                foreach (var item in weighIns)
                {
                    var x = new ProgressGalleryPhotoAndDetail
                    {
                        Date = item.Date.Date,
                        Weight = item.Weight,
                        Waist = waistMeasurementsFlattened.Where(a => a.Date.Date == item.Date.Date).Select(b => b.Waist).FirstOrDefault()?.ToString(),
                        Front = photos.Where(a => a.Date.Date == item.Date.Date).Select(b => b.Front).FirstOrDefault(),
                        Side = photos.Where(a => a.Date.Date == item.Date.Date).Select(b => b.Side).FirstOrDefault()
                    };

                    allUnorderedItems.Add(x);
                }

                // The final list runs oldest first, although each source was read newest first.
                allUnorderedItems = allUnorderedItems.OrderBy(xx => xx.Date).ToList();
                PhotosAndDetailsList.AddRange(allUnorderedItems);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// IsActive is not checked here, so each call reloads the data.
        /// </summary>
        protected override async void RaiseIsActiveChanged()
        {
            // IsLoading is set before the 250 ms wait and the load, so the loading text shows
            // throughout.
            IsLoading = true;
            await Task.Delay(250);
            await LoadProgress();
            IsLoading = false;

            // The base notification is raised only after the load finishes and IsLoading is false
            // again.
            base.RaiseIsActiveChanged();
        }
    }
}
