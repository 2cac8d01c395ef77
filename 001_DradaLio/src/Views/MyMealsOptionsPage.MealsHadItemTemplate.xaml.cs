/*
 * Builds in code the view for one meal already eaten: a two-row, four-column grid holding a faded
 * meal image, a framed name label and an Undo button, each bound to the item's properties. Styles
 * and the converter are looked up by key, first in the resource dictionaries of the elements in
 * parentValues and then in the application's resources. The page element that provides the Undo
 * command and the visibility flag is found by name through the name scopes of those same
 * parentValues. If a key or name matches nothing, the lookups return null rather than throwing.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DradaLio.Views
{
    public partial class MyMealsOptionsPage : BasePage
    {
        private sealed partial class ax
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // The first row is fixed at 50 units for the image and name, and the second row
                // takes the remaining height and holds only the Undo button.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                grid.RowDefinitions.Add(new RowDefinition());
                // Columns alternate star and auto. The image sits in column 0, the name spans
                // columns 1–2, and the Undo button's width sizes auto column 1.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var mealImage = new CachedImage
                {
                    Style = (Style)FindResource("MealPreviewIcon"),
                    IsVisible = true,
                    Margin = new Thickness(1, 1, 1, 1),
                    Aspect = Aspect.AspectFill,
                    Opacity = 0.5,
                };
                Grid.SetRow(mealImage, 0);
                Grid.SetColumn(mealImage, 0);
                // The same placeholder resource is shown while the image loads and when loading
                // fails.
                mealImage.SetBinding(CachedImage.SourceProperty, new Binding("Image"));
                mealImage.SetBinding(CachedImage.LoadingPlaceholderProperty, new Binding("PlaceHolderMealImg"));
                mealImage.SetBinding(CachedImage.ErrorPlaceholderProperty, new Binding("PlaceHolderMealImg"));
                // The image and the name frame use the same converter on SelectedOnThisDate, so
                // both tint together when the meal is selected for the date.
                mealImage.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("SelectedOnThisDate", converter: (IValueConverter)FindResource("MealsHadSelectedOnThisDateConverter")));
                grid.Children.Add(mealImage);

                var nameFrame = new Frame
                {
                    Opacity = 0.5,
                    Padding = new Thickness(1, 1, 1, 1),
                };
                Grid.SetRow(nameFrame, 0);
                Grid.SetColumn(nameFrame, 1);
                Grid.SetColumnSpan(nameFrame, 2);
                nameFrame.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("SelectedOnThisDate", converter: (IValueConverter)FindResource("MealsHadSelectedOnThisDateConverter")));

                var nameLabel = new Label
                {
                    Style = (Style)FindResource("BreakfastLunchDinnerFrameHeight"),
                    BackgroundColor = Color.White,
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameFrame.Content = nameLabel;
                grid.Children.Add(nameFrame);

                var undoButton = new Button
                {
                    Style = (Style)FindResource("PrimaryButtonStyle"),
                    Text = "Undo",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                    WidthRequest = 125,
                    HeightRequest = 35,
                    CornerRadius = 15,
                    Margin = new Thickness(0, 0, 10, 13),
                };
                Grid.SetRow(undoButton, 1);
                Grid.SetColumn(undoButton, 1);
                // The row's BindingContext is the meal item, so the command is taken from the
                // BindingContext of the element named MyMealsOptionsPageView. The item's Id is
                // sent as the command parameter.
                undoButton.SetBinding(Button.CommandProperty,
                    new Binding("BindingContext.UndoHadMealCommand", source: FindReference("MyMealsOptionsPageView")));
                undoButton.SetBinding(Button.CommandParameterProperty, new Binding("Id"));
                // The button is visible only while that page-level MealChoicesEnabled value is
                // true.
                undoButton.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("BindingContext.MealChoicesEnabled", source: FindReference("MyMealsOptionsPageView")));
                grid.Children.Add(undoButton);

                return grid;
            }

            private object FindResource(string key)
            {
                // The first dictionary in parentValues that holds the key wins, so an earlier
                // entry shadows later ones and the application's resources.
                if (parentValues != null)
                {
                    foreach (var value in parentValues)
                    {
                        if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var found))
                            return found;
                    }
                }

                // When no dictionary has the key, null is returned, and the casts in
                // LoadDataTemplate pass it on as a null style or converter.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                return null;
            }

            private object FindReference(string name)
            {
                // With no parentValues there is no name scope to search, so the binding source
                // becomes null.
                if (parentValues == null)
                    return null;

                foreach (var value in parentValues)
                {
                    // Only Elements that carry a name scope are searched, and the first non-null
                    // match is returned.
                    if (value is Element element && NameScope.GetNameScope(element) is INameScope scope)
                    {
                        var found = scope.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }

                return null;
            }
        }
    }
}
