using System;

using DradaLio.Models.Api;

using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// The meals of one meal type a member can choose from on a date (FoodInfoId holds the member
    /// id).
    /// </summary>
    public class FoodInfoPool
    {
        [PrimaryKey, AutoIncrement]
        public int FoodInfoPoolId { get; set; }

        public int FoodInfoId { get; set; }

        /// <summary>
        /// yyyy-MM-ddT00:00:00, compared as text.
        /// </summary>
        public string Date { get; set; }

        public string MealType { get; set; }

        public bool Delivered { get; set; }

        public DateTime ClientModifiedOn { get; set; }

        public DateTime ServerModifiedOn { get; set; }

        /// <summary>
        /// The received meals, stored as FoodInfoPoolMeal rows.
        /// </summary>
        [Ignore]
        public FoodInfoPoolMealDto[] FoodInfoPoolMeals { get; set; }
    }
}
