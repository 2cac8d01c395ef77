/*
 * Stores one pool meal and converts it into a TransientMealInfo keyed by FoodInfoPoolMealId, the
 * key that dinners are rated by.
 */
using System;

using DradaLio.Services;

using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// One meal of a pool, with whether and when the member had it.
    /// </summary>
    public class FoodInfoPoolMeal
    {
        [PrimaryKey, AutoIncrement]
        public int FoodInfoPoolMealId { get; set; }

        public int FoodInfoPoolId { get; set; }

        public int MemberId { get; set; }

        public int MealsMealId { get; set; }

        public string MealsName { get; set; }

        public string MealsDescription { get; set; }

        public string MealsLinkImg { get; set; }

        public string MealsLinkThumbnail { get; set; }

        public string MealType { get; set; }

        public bool Delivered { get; set; }

        public bool MealHad { get; set; }

        public string MealHadDate { get; set; }

        public string AlreadyEatenDate { get; set; }

        public DateTime ClientModifiedOn { get; set; }

        public DateTime ServerModifiedOn { get; set; }

        /// <summary>
        /// Services.MealType is written out in full because the string property MealType hides the
        /// enum's name here. Parsing is case-sensitive: "Lunch" gives MealType.Lunch, while null or
        /// an unknown name such as "Supper" gives UnknownOrUnset. Unlike the day conversions, this
        /// one carries Description over.
        /// </summary>
        public TransientMealInfo ToTransientMealInfo(int memberId) => new TransientMealInfo
        {
            MemberId = memberId,
            FoodInfoPoolMealId = FoodInfoPoolMealId,
            MealId = MealsMealId,
            MealType = Enum.TryParse(MealType, out Services.MealType mealType) ? mealType : Services.MealType.UnknownOrUnset,
            Name = MealsName ?? string.Empty,
            Description = MealsDescription,
            LinkImage = MealsLinkImg
        };
    }
}
