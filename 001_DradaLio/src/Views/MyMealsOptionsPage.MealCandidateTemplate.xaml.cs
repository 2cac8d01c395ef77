/*
 * Builds, in code, the item template for a meal candidate on this page. It lays out a grid with
 * the meal name and a rate button, an image beside a scrolling HTML description, and a row of
 * buttons to select the meal or mark it as had. Values for the item (Name, Image, Description, Id,
 * FoodInfoPoolMealId, IsRated) bind to the item itself. Commands and visibility flags bind through
 * the page's own BindingContext, so the page view model must expose RateMealCommand,
 * SelectMealCommand, HadMealCommand, MealRatingVisible and MealChoicesEnabled. Styles, colours and
 * converters come from FindResource by key.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using DradaLio.Models;
using DradaLio.Services;
using Prism.Common;
using Prism.Navigation;

namespace DradaLio.Views
{
    public partial class MyMealsOptionsPage : BasePage
    {
        /// <summary>
        /// Looks in the page's own dictionary first, then falls back to the application dictionary,
        /// whose indexer throws KeyNotFoundException when the key is in neither. Callers cast the
        /// result, so a resource of the wrong type fails with InvalidCastException when the
        /// template is built.
        /// </summary>
        object FindResource(string key) =>
            Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

        /// <summary>
        /// The factory lambda runs each time the list creates a view for an item, so every item
        /// gets its own controls and bindings.
        /// </summary>
        DataTemplate LoadDataTemplate() =>
            new DataTemplate(() =>
            {
                // Columns 0 to 3 hold the title, and the Auto column 4 is sized to the rate
                // button. The star columns share whatever width the Auto column leaves.
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }, // Title and Button
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }, // Description
                        new RowDefinition { Height = GridLength.Auto}   // Meal buttons
                    },
                    ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                }
                };
                // The outer grid is kept out of the accessibility tree so screen readers reach the
                // title, button and description separately.
                grid.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);

                var title = new Label();
                title.SetValue(Grid.RowProperty, 0);
                title.SetValue(Grid.ColumnProperty, 0);
                // Spanning four columns gives the name all the width to the left of the rate
                // button in column 4.
                title.SetValue(Grid.ColumnSpanProperty, 4);
                title.SetBinding(Label.TextProperty, new Binding("Name"));
                title.Style = (Style)FindResource("MealTitle");
                title.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
                grid.Children.Add(title);

                var rateSelectedDinner = new Button();
                rateSelectedDinner.StyleId = "RateSelectedDinnerButton";
                rateSelectedDinner.SetValue(Grid.RowProperty, 0);
                rateSelectedDinner.SetValue(Grid.ColumnProperty, 4);
                rateSelectedDinner.Style = (Style)FindResource("MealRateButtonStyle");
                // With source set to the page, the path walks to the page's view model instead of
                // the item. Bindings without a source resolve against the item.
                rateSelectedDinner.SetBinding(Button.IsVisibleProperty, new Binding("BindingContext.MealRatingVisible", source: this));
                rateSelectedDinner.SetBinding(Button.CommandProperty, new Binding("BindingContext.RateMealCommand", source: this));
                // The rate command receives FoodInfoPoolMealId, while the meal buttons below
                // receive Id.
                rateSelectedDinner.SetBinding(Button.CommandParameterProperty, new Binding("FoodInfoPoolMealId"));
                // The path "." hands the whole item to the converter, with MealType.Dinner as its
                // parameter.
                rateSelectedDinner.SetBinding(Button.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("RateButtonTextValueConverter"), converterParameter: MealType.Dinner));
                rateSelectedDinner.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
                rateSelectedDinner.SetValue(AutomationProperties.NameProperty, "Rate meal button");
                rateSelectedDinner.SetValue(AutomationProperties.HelpTextProperty, "Activate this to rate this meal.");
                // While IsRated matches "True", the style is swapped for DisabledMealRateButton.
                // When the condition stops matching, the trigger restores the earlier style.
                rateSelectedDinner.Triggers.Add(new DataTrigger(typeof(Button))
                {
                    Binding = new Binding("IsRated"),
                    Value = "True",
                    Setters = {
                            new Setter { Property = VisualElement.StyleProperty, Value = FindResource("DisabledMealRateButton")}
                    }
                });
                grid.Children.Add(rateSelectedDinner);

                // The fixed height of 190 stops the description from growing with its HTML; longer
                // text scrolls inside instead.
                var desc = new Frame
                {
                    IsVisible = true,
                    HasShadow = false,
                    Padding = new Thickness(0, 0, 0, 0),
                    Margin = new Thickness(0, 0, 0, 0),
                    HeightRequest = 190
                };
                desc.SetValue(Grid.RowProperty, 2);
                desc.SetValue(Grid.ColumnSpanProperty, 5);
                desc.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
                // Screen readers get the description as plain text through the converter, because
                // the image, web view and scroll view inside are excluded from the accessibility
                // tree.
                desc.SetBinding(AutomationProperties.HelpTextProperty, new Binding("Description", converter: (IValueConverter)FindResource("StripHtmlFromStringConverter")));
                // The image column gets 1.10 of 2.10 star shares. For example, 210 units of width
                // splits into 110 for the image and 100 for the text.
                var descGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1.10f, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1f, GridUnitType.Star) }
                    }
                };
                var image = new CachedImage
                {
                    Margin = new Thickness(10, 10, 10, 10),
                    Aspect = Aspect.AspectFit
                };
                image.SetValue(Grid.RowProperty, 0);
                image.SetValue(Grid.ColumnProperty, 0);
                image.SetBinding(CachedImage.SourceProperty, new Binding("Image"));
                // Loading and error placeholders share one image, so a pending load and a failed
                // load look the same.
                image.SetBinding(CachedImage.LoadingPlaceholderProperty, new Binding("PlaceHolderMealImg"));
                image.SetBinding(CachedImage.ErrorPlaceholderProperty, new Binding("PlaceHolderMealImg"));
                descGrid.Children.Add(image);

                // The raw Description HTML, not the stripped text, is what the web view renders.
                var htmlSource = new HtmlWebViewSource();
                htmlSource.SetBinding(HtmlWebViewSource.HtmlProperty, new Binding("Description"));
                htmlSource.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);

                var webView = new CustomWebview();
                webView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
                webView.Source = htmlSource;

                // The scroll bar is always shown, and the top padding of 20 pushes the HTML below
                // the frame's top edge.
                var scroll = new ScrollView
                {
                    VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                    Padding = new Thickness(0, 20, 0, 0),
                    Content = webView
                };
                scroll.SetValue(Grid.RowProperty, 0);
                scroll.SetValue(Grid.ColumnProperty, 1);
                scroll.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
                descGrid.Children.Add(scroll);
                desc.Content = descGrid;
                grid.Children.Add(desc);

                // Shared by both meal buttons and based on PrimaryButtonStyle. The font size is
                // resolved each time the template is instantiated. Explicit WidthRequest values on
                // the buttons take precedence over the style's 100.
                var mealButtonStyle = new Style(typeof(Button))
                {
                    BasedOn = (Style)FindResource("PrimaryButtonStyle"),
                    Setters = {
                            new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) },
                            new Setter { Property = Button.PaddingProperty, Value = new Thickness(2) },
                            new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                            new Setter { Property = VisualElement.HeightRequestProperty, Value = 35d },
                            new Setter { Property = Button.CornerRadiusProperty, Value = 15 },
                            new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Button)) },
                            new Setter { Property = VisualElement.WidthRequestProperty, Value = 100d },
                            new Setter { Property = Button.BorderWidthProperty, Value = 1d }
                        }
                };
                // Three equal star columns. The had-meal button sits in column 0 and the select
                // button in column 1.
                var buttons = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 20),
                    Resources =
                    {
                        { "MealButtonStyle", mealButtonStyle }
                    },

                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(3.3f, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(3.3f, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(3.3f, GridUnitType.Star) },
                    }

                };
                buttons.SetValue(Grid.RowProperty, 3);
                buttons.SetValue(Grid.ColumnSpanProperty, 5);

                // The label comes from the localized Strings resource, and the local width of 125
                // overrides the style's width.
                var shiftMeal = new Button
                {
                    Style = mealButtonStyle,
                    Text = DradaLio.Resources.Strings.SelectMeal,
                    WidthRequest = 125
                };
                shiftMeal.SetValue(Grid.ColumnProperty, 1);
                shiftMeal.SetBinding(Button.CommandProperty, new Binding("BindingContext.SelectMealCommand", source: this));
                // The item's Id is passed to SelectMealCommand.
                shiftMeal.SetBinding(Button.CommandParameterProperty, new Binding("Id"));
                // The button is shown only while the page view model's MealChoicesEnabled is true;
                // the had-meal button below uses the same flag.
                shiftMeal.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.MealChoicesEnabled", source: this));

                buttons.Children.Add(shiftMeal);
                // The colours are inverted against the primary style: off-white fill with
                // primary-coloured text and border. Each FindResource result is cast to Color.
                var hadMeal = new Button
                {
                    Style = mealButtonStyle,
                    Text = "Meal Had",
                    WidthRequest = 100,
                    BackgroundColor = (Color)FindResource("OffWhiteColor"),
                    TextColor = (Color)FindResource("PrimaryColor"),
                    BorderColor = (Color)FindResource("PrimaryColor")
                };
                hadMeal.SetValue(Grid.ColumnProperty, 0);
                hadMeal.SetBinding(Button.CommandProperty, new Binding("BindingContext.HadMealCommand", source: this));
                // HadMealCommand receives the same Id as the select command.
                hadMeal.SetBinding(Button.CommandParameterProperty, new Binding("Id"));
                hadMeal.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.MealChoicesEnabled", source: this));
                buttons.Children.Add(hadMeal);
                grid.Children.Add(buttons);
                // The outer grid is the root view of each generated item.
                return grid;
            });
    }
}
