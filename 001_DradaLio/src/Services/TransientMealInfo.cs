/*
 * Holds one meal's identifiers and display text for binding. Only Name raises change notification,
 * and it stores the value after RemoveHtml and CleanString.
 */
using DradaLio.Models;
using DradaLio.StaticExtensions;
using Prism.Mvvm;

namespace DradaLio.Services
{
    public class TransientMealInfo : BindableBase
    {
        string _name;

        public int MemberId { get; set; }

        public int FoodInfoPoolMealId { get; set; }

        public int FoodInfoDayId { get; set; }

        public int MealId { get; set; }

        public MealType MealType { get; set; }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value.RemoveHtml().CleanString());
        }

        public string Description { get; set; }
        /// <summary>
        /// Computed from Description on each read, and raises no change notification of its own.
        /// </summary>
        public bool DescriptionIsNotEmpty => Description.IsNotEmpty();

        public string LinkImage { get; set; }

        /// <summary>
        /// False only for MealType.UnknownOrUnset.
        /// </summary>
        public bool IsKnownMealType => MealType != MealType.UnknownOrUnset;
    }
}
