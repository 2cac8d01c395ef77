namespace DradaLio.Models
{
    /// <summary>
    /// A meal card of the meal options page, built from a pool meal.
    /// </summary>
    public class MealCandidate
    {
        /// <summary>
        /// The pool meal id.
        /// </summary>
        public int Id { get; set; }

        public int MemberId { get; set; }

        public int MealId { get; set; }

        public int FoodInfoPoolMealId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Image { get; set; }

        public string PlaceHolderMealImg { get; set; }

        public string SelectedOnThisDate { get; set; }

        public bool IsRated { get; set; }
    }
}
