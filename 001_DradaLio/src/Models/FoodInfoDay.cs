/*
 * Stores one delivery day and turns its breakfast and its lunch into the TransientMealInfo records
 * the meal screens use. Both conversions key the meal by FoodInfoDayId and set no pool meal id,
 * which matches breakfasts and lunches being rated by day.
 */
using System;

using DradaLio.Services;
using DradaLio.StaticExtensions;

using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// One delivery day of a member (FoodInfoId holds the member id) with its breakfast and lunch.
    /// </summary>
    public class FoodInfoDay
    {
        /// <summary>
        /// SQLite assigns this on insert, so a day converted before it is stored carries
        /// FoodInfoDayId 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int FoodInfoDayId { get; set; }

        public int FoodInfoId { get; set; }

        /// <summary>
        /// yyyy-MM-ddT00:00:00, compared as text.
        /// </summary>
        public string DayDate { get; set; }

        public string DayText { get; set; }

        public bool Delivered { get; set; }

        public string ReminderText { get; set; }

        public string BreakfastMealID { get; set; }

        public string BreakfastName { get; set; }

        public string BreakfastLinkImg { get; set; }

        public string BreakfastLinkThumbnail { get; set; }

        public string LunchMealID { get; set; }

        public string LunchName { get; set; }

        public string LunchLinkImg { get; set; }

        public string LunchLinkThumbnail { get; set; }

        public DateTime ClientModifiedOn { get; set; }

        public DateTime ServerModifiedOn { get; set; }

        /// <summary>
        /// memberId is passed in rather than read from FoodInfoId. Name falls back to empty text,
        /// while LinkImage may stay null. Example: day 12 yields a breakfast record and a lunch
        /// record, both with FoodInfoDayId 12, told apart by MealType.
        /// </summary>
        public TransientMealInfo ToTransientBreakfastInfo(int memberId) => new TransientMealInfo
        {
            MemberId = memberId,
            FoodInfoDayId = FoodInfoDayId,
            MealId = BreakfastMealID.ToInt(),
            MealType = MealType.Breakfast,
            Name = BreakfastName ?? string.Empty,
            LinkImage = BreakfastLinkImg
        };

        public TransientMealInfo ToTransientLunchInfo(int memberId) => new TransientMealInfo
        {
            MemberId = memberId,
            FoodInfoDayId = FoodInfoDayId,
            MealId = LunchMealID.ToInt(),
            MealType = MealType.Lunch,
            Name = LunchName ?? string.Empty,
            LinkImage = LunchLinkImg
        };
    }
}
