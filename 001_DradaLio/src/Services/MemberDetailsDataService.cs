/*
 * Wraps seven per-member data stores behind one service keyed by the signed-in member's ID, which
 * the constructor reads once from the user session and reuses on every call. ClearAllMemberData
 * starts all seven deletes together, waits for them as a group, and logs a reset event only if at
 * least one store reports removed rows. GetDataOrDefaultsForMyProfile reads the goal weight, the
 * earliest weight and the birth details, putting zeroed placeholders in place of any missing
 * record. LoadMemberProgressPhotos groups stored photos by local calendar day and picks the newest
 * front shot and the newest side shot for each day.
 */
using DradaLio.Models;
using DradaLio.Services.Data;
using DradaLio.Services.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DradaLio.Services
{
    public class MemberDetailsDataService : IMemberDetailsDataService
    {
        private readonly IUserSession _userSession;
        private readonly ILogger _logger;
        private readonly IWeightMeasurementDataStore _weightMeasurementDataStore;
        private readonly IWaistMeasurementDataStore _waistMeasurementDataStore;
        private readonly IHeightMeasurementDataStore _heightMeasurementDataStore;
        private readonly IBirthDetailDataStore _birthDetailDataStore;
        private readonly IGoalWeightMeasurementDataStore _goalWeightMeasurementDataStore;
        private readonly IPhotoDetailDataStore _photoDetailDataStore;
        private readonly IWeightLossProgressDetailDataStore _weightLossProgressDetailDataStore;
        /// <summary>
        /// Set only in the constructor, so if the session's member changes later, this instance
        /// keeps querying the earlier ID.
        /// </summary>
        private string MemberId { get; }


        #region Constructors

        public MemberDetailsDataService(
            IUserSession userSession,
            ILogger logger,
            IWeightMeasurementDataStore weightMeasurementDataStore,
            IWaistMeasurementDataStore waistMeasurementDataStore,
            IHeightMeasurementDataStore heightMeasurementDataStore,
            IBirthDetailDataStore birthDetailDataStore,
            IGoalWeightMeasurementDataStore goalWeightMeasurementDataStore,
            IPhotoDetailDataStore photoDetailDataStore,
            IWeightLossProgressDetailDataStore weightLossProgressDetailDataStore
            )
        {
            _userSession = userSession;
            _logger = logger;
            // UserProfile must already be populated when the service is built; a null profile
            // throws NullReferenceException here.
            MemberId = _userSession.UserProfile.MemberID.ToString();
            _weightMeasurementDataStore = weightMeasurementDataStore;
            _waistMeasurementDataStore = waistMeasurementDataStore;
            _heightMeasurementDataStore = heightMeasurementDataStore;
            _birthDetailDataStore = birthDetailDataStore;
            _goalWeightMeasurementDataStore = goalWeightMeasurementDataStore;
            _photoDetailDataStore = photoDetailDataStore;
            _weightLossProgressDetailDataStore = weightLossProgressDetailDataStore;
        }
        #endregion


        public async Task<bool> ClearAllMemberData()
        {
            // The delete tasks are started without awaiting, so all seven run concurrently; each
            // yields a count of deleted rows, which is compared with zero below.
            var didDeleteWeight = _weightMeasurementDataStore.DeleteAllForMemberIdAsync(MemberId);
            var didDeleteWaist = _waistMeasurementDataStore.DeleteAllForMemberIdAsync(MemberId);
            var didDeleteHeight = _heightMeasurementDataStore.DeleteAllForMemberIdAsync(MemberId);
            var didDeleteBirth = _birthDetailDataStore.DeleteAllForMemberIdAsync(MemberId);
            var didDeleteGoal = _goalWeightMeasurementDataStore.DeleteAllForMemberIdAsync(MemberId);
            var didDeletePhoto = _photoDetailDataStore.DeleteAllForMemberIdAsync(MemberId);
            var didDeleteWeightLoss = _weightLossProgressDetailDataStore.DeleteAllForMemberIdAsync(MemberId);

            // If any delete faults, awaiting WhenAll rethrows, so no event is logged and the
            // exception reaches the caller.
            await Task.WhenAll(
                didDeleteWeight,
                didDeleteWaist,
                didDeleteHeight,
                didDeleteBirth,
                didDeleteGoal,
                didDeletePhoto,
                didDeleteWeightLoss
            );

            // Reading Result cannot block here because WhenAll has already completed every task.
            var rowsDeletedWeight = didDeleteWeight.Result > 0;
            var rowsDeletedWaist = didDeleteWaist.Result > 0;
            var rowsDeletedHeight = didDeleteHeight.Result > 0;
            var rowsDeletedBirth = didDeleteBirth.Result > 0;
            var rowsDeletedGoal = didDeleteGoal.Result > 0;
            var rowsDeletedPhoto = didDeletePhoto.Result > 0;
            var rowsDeletedWeightLoss = didDeleteWeightLoss.Result > 0;

            // Example: if only the photo store removed 3 rows, rowsDeletedPhoto is true, the other
            // six flags are false, and the event is still logged with all seven flags.
            if (rowsDeletedWeight || rowsDeletedWaist || rowsDeletedHeight || rowsDeletedBirth || rowsDeletedGoal || rowsDeletedPhoto || rowsDeletedWeightLoss)
                _logger.LogEvent(LogEventType.ResetWeightTrackingInfo, LogSeverityLevel.Information, properties: new Dictionary<LogEventPropertyType, string>()
                {
                    {LogEventPropertyType.UserName, _userSession.UserProfile.MemberLogin },
                    {LogEventPropertyType.UserId, $"{_userSession.UserProfile.MemberLogin} -\n" +
                    $"{nameof(didDeleteWeight)}: {rowsDeletedWeight}" +
                    $"{nameof(didDeleteWaist)}: {rowsDeletedWaist}" +
                    $"{nameof(didDeleteHeight)}: {rowsDeletedHeight}" +
                    $"{nameof(didDeleteBirth)}: {rowsDeletedBirth}" +
                    $"{nameof(didDeleteGoal)}: {rowsDeletedGoal}" +
                    $"{nameof(didDeletePhoto)}: {rowsDeletedPhoto}" +
                    $"{nameof(didDeleteWeightLoss)}: {rowsDeletedWeightLoss}"
                    }
                });

            // Returns true whenever every delete completes, including when nothing was deleted;
            // failures surface as exceptions, not as false.
            return await Task.FromResult(true);
        }

        /// <summary>
        /// None of the three tuple members is ever null, because each missing record is replaced by
        /// a default that carries the member ID.
        /// </summary>
        public async Task<(GoalWeightMeasurement GoalWeight, WeightMeasurement StartWeight, BirthDetail BirthDetail)> GetDataOrDefaultsForMyProfile()
        {
            var goalWeight = await _goalWeightMeasurementDataStore.GetMostRecentForMemberIdAsync(MemberId)
                ?? new GoalWeightMeasurement { Weight = decimal.Zero, Id = MemberId };

            // The start weight is the oldest stored weight measurement, not the latest one.
            var startWeight = await _weightMeasurementDataStore.GetOldestOneForMemberIdAsync(MemberId)
                ?? new WeightMeasurement { Id = MemberId, Weight = decimal.Zero };

            // Gender.NotSpecified with YearOfBirth 0 stands in for an absent birth record.
            var startDetails = await _birthDetailDataStore.GetMostRecentForMemberIdAsync(MemberId)
                ?? new BirthDetail { Id = MemberId, Gender = Gender.NotSpecified, YearOfBirth = 0 };

            return await Task.FromResult((goalWeight, startWeight, startDetails));
        }

        public async Task<List<PhotoFrontAndSidePair>> LoadMemberProgressPhotos()
        {
            var progressPhotos = await _photoDetailDataStore.GetAllForMemberIdAsync(MemberId);
            // With no photos, returns an empty list rather than null.
            if (!progressPhotos.Any()) return await Task.FromResult(new List<PhotoFrontAndSidePair>());
            // CreatedOn is converted to local time before taking the date. Example: at UTC+10,
            // shots at 23:30 UTC Monday and 00:30 UTC Tuesday become 09:30 and 10:30 on Tuesday,
            // so they land in the same day group.
            var groupedProgressPhotos = progressPhotos.GroupBy(p => p.CreatedOn.ToLocalTime().Date).ToList();
            // The capacity is the total photo count, an upper bound: 6 photos over 2 days reserve
            // 6 slots but fill only 2.
            var photos = new List<PhotoFrontAndSidePair>(groupedProgressPhotos.Sum(ig => ig.Count()));
            foreach (var grouping in groupedProgressPhotos)
            {
                //first one will be the latest photos in this group
                var values = grouping.OrderByDescending(pd => pd.CreatedOn).ToList();

                //first result with same subject as searching
                var frontPhoto = values.FirstOrDefault(pd => pd.Subject == PhotoSubject.Front);
                // Either Front or Side may be null when no photo of that subject was taken that
                // day.
                var sidePhoto = values.FirstOrDefault(pd => pd.Subject == PhotoSubject.Side);
                var pair = new PhotoFrontAndSidePair
                {
                    Front = frontPhoto,
                    Side = sidePhoto,
                    Date = grouping.Key
                };
                // Days are appended in the order GroupBy yields them, which is the order each day
                // first appears in the store's result, with no date sort.
                photos.Add(pair);
            }

            return await Task.FromResult(photos);
        }
    }
}
