namespace DradaLio.Models
{
    /// <summary>
    /// A meal-type card of the My Meals page, showing the chosen meal once there is one.
    /// </summary>
    public class MyMealsFromPools
    {
        public int MemberId { get; set; }

        public string Mealtype { get; set; }

        public string SectionTitle { get; set; }

        public string CardText { get; set; }

        public string ButtonText { get; set; }

        public string ButtonCardImg { get; set; }

        public string PlaceHolderMealImg { get; set; }

        public bool MealIsSelected { get; set; }

        public bool MealNotSelected { get; set; }

        public string MealLinkImg { get; set; }

        public string MealLinkText { get; set; }

        public int MealId { get; set; }

        public int FoodInfoPoolMealId { get; set; }

        public bool IsRated { get; set; }
    }
}
