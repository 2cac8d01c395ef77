using System;

using DradaLio.Resources;

using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// A member's rating of a meal: dinners by pool meal, breakfasts and lunches by day.
    /// </summary>
    public class MealRating
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [Indexed(Name = SharedConstants.MealRatingMemberDataIndexName)]
        public int MemberId { get; set; }

        [Indexed(Name = SharedConstants.MealRatingFoodRefsIndexName, Order = 1)]
        public int MealId { get; set; }

        [Indexed(Name = SharedConstants.MealRatingFoodRefsIndexName, Order = 2)]
        public int FoodInfoPoolMealId { get; set; }

        [Indexed(Name = SharedConstants.MealRatingFoodRefsIndexName, Order = 3)]
        public int FoodInfoDayId { get; set; }

        /// <summary>
        /// 1 to 10; null when not rated.
        /// </summary>
        public int? Rating { get; set; }

        [Indexed(Name = SharedConstants.MealRatingModifiedDatesIndexName)]
        public DateTimeOffset ClientModifiedOn { get; set; }
    }
}
