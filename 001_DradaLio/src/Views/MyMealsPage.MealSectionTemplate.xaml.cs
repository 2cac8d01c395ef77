/*
 * Builds the row template for the meal page's section list in code rather than XAML. Each row has
 * a header bound to SectionTitle. Below it is a tappable card shown while MealNotSelected is true,
 * and a frame with image, name and Swap button shown while MealIsSelected is true. Data bindings
 * resolve against the row's item, but command bindings use the page as source, so the page view
 * model's commands receive the row's Mealtype. Styles and colors come from FindResource, and
 * container layouts are removed from the accessible tree so screen readers land on the meaningful
 * elements.
 */
using DradaLio.Controls;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyMealsPage : BasePage
    {
        private DataTemplate CreateMealSectionTemplate()
        {
            // DataTemplate(Func<object>) invokes CreateMealSectionView for each realized row, so
            // every item gets its own view tree, and unsourced bindings resolve against that item.
            return new DataTemplate(CreateMealSectionView);
        }

        /// <summary>
        /// Both the card and the selected-meal frame are always added to the layout. Bindings
        /// toggle which one is visible, so the tree is never rebuilt when the selection changes.
        /// </summary>
        private object CreateMealSectionView()
        {
            var mealSection = new StackLayout { Margin = new Thickness(0, 10) };
            // Layout containers are hidden from the accessible tree so screen readers don't stop
            // on empty groupings.
            AutomationProperties.SetIsInAccessibleTree(mealSection, false);

            // Section header
            var headerLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            AutomationProperties.SetIsInAccessibleTree(headerLayout, false);

            var sectionTitleLabel = new Label
            {
                Style = (Style)FindResource("MainHeadingTextStyle"),
                FontSize = 17,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            sectionTitleLabel.SetBinding(Label.TextProperty, "SectionTitle");
            AutomationProperties.SetIsInAccessibleTree(sectionTitleLabel, true);
            headerLayout.Children.Add(sectionTitleLabel);
            mealSection.Children.Add(headerLayout);

            // Card shown while no meal is selected
            var mealCard = new Card
            {
                HeightRequest = 185,
                CustomLabelMargin = new Thickness(0, 80, 0, 0)
            };
            mealCard.SetBinding(Card.ImageProperty, "ButtonCardImg");
            mealCard.SetBinding(VisualElement.IsVisibleProperty, "MealNotSelected");
            AutomationProperties.SetIsInAccessibleTree(mealCard, true);
            // The same CardText value fills both placeholders, e.g. "Lunch" becomes "Lunch.
            // Activate to view Lunch."
            mealCard.SetBinding(AutomationProperties.HelpTextProperty, new Binding("CardText", stringFormat: "{0}. Activate to view {0}."));

            var cardTap = new TapGestureRecognizer();
            // With source: this, the path is evaluated against the page, so it reaches the page
            // view model's OpenMealOptionsCommand. Without it, the path would be looked up on the
            // row item. The parameter still comes from the item's Mealtype.
            cardTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenMealOptionsCommand", source: this));
            cardTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Mealtype");
            mealCard.GestureRecognizers.Add(cardTap);

            var cardLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            AutomationProperties.SetIsInAccessibleTree(cardLayout, false);

            // This is a 2x2 grid: the star row holds the card text across both columns, and the
            // auto row holds the outlined pill in column 0.
            var cardGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(5, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            AutomationProperties.SetIsInAccessibleTree(cardGrid, false);

            // The 80-unit top margin pushes the text toward the lower part of the 185-high card.
            var cardTextLabel = new Label
            {
                Style = (Style)FindResource("MainHeadingWhiteTextStyle"),
                FontSize = 26,
                Margin = new Thickness(20, 80, 0, 0)
            };
            Grid.SetRow(cardTextLabel, 0);
            Grid.SetColumnSpan(cardTextLabel, 2);
            cardTextLabel.SetBinding(Label.TextProperty, "CardText");
            // This label is excluded because the card's HelpText already carries the same CardText
            // for screen readers.
            AutomationProperties.SetIsInAccessibleTree(cardTextLabel, false);
            cardGrid.Children.Add(cardTextLabel);

            var cardButton = new Xamarin.Forms.PancakeView.PancakeView
            {
                HeightRequest = 40,
                CornerRadius = new CornerRadius(20),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(25, 5),
                Border = new Xamarin.Forms.PancakeView.Border { Thickness = 2, Color = Color.White }
            };
            Grid.SetRow(cardButton, 1);
            Grid.SetColumn(cardButton, 0);
            AutomationProperties.SetIsInAccessibleTree(cardButton, false);

            var cardButtonLabel = new Label
            {
                FontSize = 18,
                TextColor = Color.White,
                Padding = new Thickness(15, 7, 15, 0)
            };
            cardButtonLabel.SetBinding(Label.TextProperty, "ButtonText");
            AutomationProperties.SetIsInAccessibleTree(cardButtonLabel, false);

            // The pill label gets its own recognizer with the same command and parameter as the
            // card, so tapping the pill also opens the meal options for this Mealtype.
            var cardButtonTap = new TapGestureRecognizer();
            cardButtonTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenMealOptionsCommand", source: this));
            cardButtonTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Mealtype");
            cardButtonLabel.GestureRecognizers.Add(cardButtonTap);

            cardButton.Content = cardButtonLabel;
            cardGrid.Children.Add(cardButton);
            cardLayout.Children.Add(cardGrid);
            mealCard.Content = cardLayout;
            mealSection.Children.Add(mealCard);

            // Frame shown once a meal is selected
            var selectedMealFrame = new Frame { HasShadow = false };
            // MealIsSelected and MealNotSelected are separate properties. Nothing here derives one
            // from the other, so the item must keep them opposite or both parts (or neither) will
            // show.
            selectedMealFrame.SetBinding(VisualElement.IsVisibleProperty, "MealIsSelected");
            AutomationProperties.SetIsInAccessibleTree(selectedMealFrame, false);

            // This grid has two auto rows and four columns in a star/auto/star/auto pattern. The
            // name label spans columns 1–2, and the Swap button sits in column 2, aligned End/End
            // over that span.
            var selectedMealGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            AutomationProperties.SetIsInAccessibleTree(selectedMealGrid, false);

            // Tapping anywhere on the selected meal runs OpenSelectedMealOptionsCommand, the same
            // command the Swap button uses.
            var selectedMealTap = new TapGestureRecognizer();
            selectedMealTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenSelectedMealOptionsCommand", source: this));
            selectedMealTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Mealtype");
            selectedMealGrid.GestureRecognizers.Add(selectedMealTap);

            var mealImage = new CachedImage();
            Grid.SetRow(mealImage, 0);
            Grid.SetColumn(mealImage, 0);
            mealImage.SetBinding(CachedImage.SourceProperty, "MealLinkImg");
            mealImage.Style = (Style)FindResource("MealPreviewIcon");
            mealImage.SetBinding(VisualElement.IsVisibleProperty, "MealIsSelected");
            // The same placeholder image is shown while the picture downloads and if loading
            // fails.
            mealImage.SetBinding(CachedImage.LoadingPlaceholderProperty, "PlaceHolderMealImg");
            mealImage.SetBinding(CachedImage.ErrorPlaceholderProperty, "PlaceHolderMealImg");
            selectedMealGrid.Children.Add(mealImage);

            var mealNameLabel = new Label();
            mealNameLabel.SetBinding(Label.TextProperty, "MealLinkText");
            Grid.SetRow(mealNameLabel, 0);
            Grid.SetColumn(mealNameLabel, 1);
            Grid.SetColumnSpan(mealNameLabel, 2);
            mealNameLabel.SetBinding(VisualElement.IsVisibleProperty, "MealIsSelected");
            mealNameLabel.Style = (Style)FindResource("BreakfastLunchDinnerFrameHeight");
            // Accessibility follows MealIsSelected, so a hidden name label is not announced while
            // no meal is chosen.
            mealNameLabel.SetBinding(AutomationProperties.IsInAccessibleTreeProperty, "MealIsSelected");
            selectedMealGrid.Children.Add(mealNameLabel);

            var swapButton = new Button
            {
                Style = (Style)FindResource("PrimaryButtonStyle")
            };
            Grid.SetRow(swapButton, 0);
            Grid.SetColumn(swapButton, 2);
            swapButton.SetBinding(VisualElement.IsVisibleProperty, "MealIsSelected");
            swapButton.Text = "Swap";
            // The font size is resolved per platform at build time, rather than as a fixed number
            // like the other labels.
            swapButton.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
            swapButton.WidthRequest = 100;
            swapButton.HeightRequest = 45;
            swapButton.CornerRadius = 15;
            swapButton.Margin = new Thickness(0, 0, 10, 10);
            swapButton.BackgroundColor = (Color)FindResource("OffWhiteColor");
            swapButton.TextColor = (Color)FindResource("PrimaryColor");
            swapButton.BorderColor = (Color)FindResource("PrimaryColor");
            swapButton.BorderWidth = 1;
            swapButton.HorizontalOptions = LayoutOptions.End;
            swapButton.VerticalOptions = LayoutOptions.End;
            swapButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.OpenSelectedMealOptionsCommand", source: this));
            // Mealtype tells the shared command which section's meal to swap.
            swapButton.SetBinding(Button.CommandParameterProperty, "Mealtype");
            swapButton.SetBinding(AutomationProperties.IsInAccessibleTreeProperty, "MealIsSelected");
            selectedMealGrid.Children.Add(swapButton);

            selectedMealFrame.Content = selectedMealGrid;
            mealSection.Children.Add(selectedMealFrame);

            return mealSection;
        }

        /// <summary>
        /// Looks in the page's Resources first, then the application's, and returns null if neither
        /// has the key. Resources on parent elements are not searched. A missing style key just
        /// leaves Style null, but a missing color key makes the (Color) unboxing cast throw a
        /// NullReferenceException.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // The null-conditional guards against there being no current Application, such as when
            // the page is built outside a running app.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
