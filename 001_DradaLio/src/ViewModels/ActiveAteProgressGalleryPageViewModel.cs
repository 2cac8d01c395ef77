/*
 * Loads the current member's completed activities into a bindable list each time the page becomes
 * active, and derives the empty-state and loading text from that list. Two handlers wired in the
 * constructor keep the state consistent: list changes update AnyActivites, and each IsLoading
 * change recomputes ActivitysCollectionIsVisible and HelpText from AnyActivites.
 * RaiseIsActiveChanged sets the order: set IsLoading, wait briefly, reload, then clear IsLoading.
 */
using DradaLio.Models;
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Commands;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class ActiveAteProgressGalleryPageViewModel : ViewModelBase
    {
        private readonly IMemberDetailsDataService _memberDetailsDataService;
        private readonly IDataRepository<ActivityCompleted> _activityCompletedRepository;

        private bool _anyActivites;
        private bool _isLoading;
        private bool _activitysCollectionIsVisible;
        private string _helpText;

        public bool AnyActivites
        {
            get => _anyActivites;
            set
            {
                SetProperty(ref _anyActivites, value);
            }
        }

        public ObservableCollection<ActivityCompletedProgressGallery> ActivitiesList { get; set; } = new ObservableCollection<ActivityCompletedProgressGallery>();

        public ActiveAteProgressGalleryPageViewModel(
            ICoreServices coreServices,
            IDataRepository<ActivityCompleted> activityCompletedRepository,
            IMemberDetailsDataService memberDetailsDataService)
            : base(coreServices)
        {
            _memberDetailsDataService = memberDetailsDataService;
            _activityCompletedRepository = activityCompletedRepository;

            // Every add, remove or Clear raises CollectionChanged, so AnyActivites tracks the list
            // and is already up to date by the time IsLoading is cleared after a reload.
            ActivitiesList.CollectionChanged += (sender, args) =>
            {
                AnyActivites = ActivitiesList.Any();
            };

            // Reacts only to IsLoading changes and reads AnyActivites, so IsLoading must change
            // after the list is filled for the visibility and text to reflect the loaded data.
            PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(IsLoading))
                {
                    ActivitysCollectionIsVisible = AnyActivites && !IsLoading;
                    if (IsLoading)
                    {
                        HelpText = DradaLio.Resources.Strings.Loading;
                    }
                    if (!AnyActivites && !IsLoading)
                    {
                        HelpText = "No Activity Recorded";
                    }
                }
            };
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        public bool ActivitysCollectionIsVisible
        {
            get => _activitysCollectionIsVisible;
            set
            {
                SetProperty(ref _activitysCollectionIsVisible, value);
            }
        }

        public string HelpText
        {
            get => _helpText;
            set
            {
                SetProperty(ref _helpText, value);
            }
        }

        public async Task LoadProgressActivites()
        {
            // Clears first so each activation rebuilds the list instead of appending to it; an
            // empty result leaves the list empty and AnyActivites false.
            ActivitiesList.Clear();
            // Reads only rows whose MemberId equals the signed-in profile's MemberID.
            var activities = await _activityCompletedRepository.GetAllWithFilterAsync<ActivityCompleted>(a => a.MemberId == UserSession.UserProfile.MemberID);
            foreach (var item in activities)
            {
                // Each stored row is copied field by field into the gallery model; a null
                // IsCompleted becomes false.
                var activitiesList = new ActivityCompletedProgressGallery()
                {
                    Id = item.Id,
                    ActivityCategory = item.ActivityCategory,
                    ActivityId = item.ActivityId,
                    ActivityName = item.ActivityName,
                    ActivityResponse = item.ActivityResponse,
                    ActivityThumbnailTile = item.ActivityThumbnailTile,
                    ActivityType = item.ActivityType,
                    CurrentWeekStartingTimeStamp = item.CurrentWeekStartingTimeStamp,
                    HasProgressedProgram = item.HasProgressedProgram,
                    IsCompleted = item.IsCompleted.GetValueOrDefault(),
                    MemberId = item.MemberId,
                    OriginalWeekNumber = item.OriginalWeekNumber,
                    OriginalWeekStartingTimeStamp = item.OriginalWeekStartingTimeStamp,
                    TimeStamp = item.TimeStamp,
                    TimeTaken = item.TimeTaken,
                    TimeTakenRawInMilliseconds = item.TimeTakenRawInMilliseconds,
                    WeekNumber = item.WeekNumber
                };
                // Duplicates are skipped only as far as ActivityCompletedProgressGallery's
                // equality recognises them.
                if (!ActivitiesList.Contains(activitiesList))
                    ActivitiesList.Add(activitiesList);
            }
        }

        /// <summary>
        /// Returns at once on deactivation, so base.RaiseIsActiveChanged runs only when the page
        /// becomes active. The 250 ms delay happens while IsLoading is true, so the loading text
        /// appears before the reload starts.
        /// </summary>
        protected override async void RaiseIsActiveChanged()
        {
            if (!IsActive)
                return;
            
                IsLoading = true;
                await Task.Delay(250);
                await LoadProgressActivites();
                IsLoading = false;
            
            base.RaiseIsActiveChanged();
        }
    }
}
