/*
 * Builds the item template for completed workouts: each item is shown as a stack of a thumbnail
 * image and three labels bound to that item's fields.
 */
namespace DradaLio.Views
{
    using DradaLio.Models;
    using Microsoft.AppCenter.Analytics;
    using Prism.Navigation;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ActiveAteActivityTrackerResultsPage : BasePage
    {
        private static DataTemplate CreateCompletedWorkoutTemplate()
        {
            // The factory runs for each displayed item, so every item gets fresh views whose
            // bindings resolve against that item's binding context.
            return new DataTemplate(() =>
            {
                var thumbnail = new Image();
                // nameof keeps binding paths matched to the model's property names across renames.
                thumbnail.SetBinding(Image.SourceProperty, nameof(ActivityCompletedWorkout.ThumbnailTile));

                var title = new Label();
                title.SetBinding(Label.TextProperty, nameof(ActivityCompletedWorkout.ActivityTitle));

                var category = new Label();
                category.SetBinding(Label.TextProperty, nameof(ActivityCompletedWorkout.Category));

                var time = new Label();
                time.SetBinding(Label.TextProperty, nameof(ActivityCompletedWorkout.ActivityTime));

                // Children stack top to bottom in listed order.
                return new StackLayout
                {
                    Children = { thumbnail, title, category, time }
                };
            });
        }
    }
}
