namespace DradaLio.Services
{
    /// <summary>
    ///     Types of meals that customers can choose from
    /// </summary>
    public enum MealType
    {
        /// <summary>
        /// Values are fixed explicitly; stored or transmitted numbers depend on them, so do not
        /// reorder.
        /// </summary>
        Breakfast = 0,
        Lunch = 1,
        Dinner = 2, 
        LiteMeal = 3,
        MealsInABowl = 4,
        MiniMeal = 5,
        Soups = 6,
        Desert = 7,
        /// <summary>
        /// Fallback when the meal type cannot be determined.
        /// </summary>
        UnknownOrUnset = 8
    }
}
