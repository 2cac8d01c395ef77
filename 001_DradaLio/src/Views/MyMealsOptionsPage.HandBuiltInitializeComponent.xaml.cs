/*
 * Builds the page in code. It loads shared resources, registers styles, converters and the meal
 * item template, then stacks a title and two sections. Each section has a tappable heading grid
 * whose arrow label and list visibility are bound to view-model properties.
 */
using System;
using System.Reflection;
using Prism.Navigation;
using Syncfusion.SfNumericTextBox.XForms;
using Xamarin.Forms;

using DradaLio.ViewModels;
using DradaLio.Models;
using DradaLio.Converters;
using DradaLio.Extensions;
using DradaLio.Resources;
using DradaLio.Services;
using Syncfusion.SfBusyIndicator.XForms;

namespace DradaLio.Views
{
    public partial class MyMealsOptionsPage : BasePage
    {
        private MyMealsOptionsPage MyMealsOptionsPageView;
        private CollectionView MealSelectionListView;
        private CollectionView MealsHadCollectionView;

        private void InitializeComponent()
        {
            MyMealsOptionsPageView = this;

            // page resources
            var sharedResources = new ResourceDictionary();
            sharedResources.SetAndLoadSource(
                new Uri("../Resources/SharedResources.xaml;assembly=DradaLio", UriKind.RelativeOrAbsolute),
                "Resources/SharedResources.xaml",
                typeof(MyMealsOptionsPage).GetTypeInfo().Assembly,
                null);
            SetValue(BasePage.IsNavigationBarVisibleProperty, true);
            SetValue(BasePage.IsTitleBarVisibleProperty, false);
            Resources.Add(sharedResources);

            var mealPreviewIcon = new Style(typeof(Image));
            mealPreviewIcon.Setters.Add(new Setter { Property = Image.AspectProperty, Value = Aspect.AspectFill });
            Resources.Add("MealPreviewIcon", mealPreviewIcon);

            var frameHeight = new Style(typeof(Frame));
            frameHeight.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 100d });
            Resources.Add("BreakfastLunchDinnerFrameHeight", frameHeight);

            Resources.Add("MealsHadSelectedOnThisDateConverter", new MealsHadSelectedOnThisDateConverter());
            Resources.Add("StripHtmlFromStringConverter", new StripHtmlFromStringConverter());

            var mealTitle = new Style(typeof(Label))
            {
                BasedOn = GetStaticResource<Style>("MainHeadingTextStyle")
            };
            mealTitle.Setters.Add(new Setter
            {
                Property = Label.FontSizeProperty,
                Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            });
            Resources.Add("MealTitle", mealTitle);

            var mealCandidateItemTemplate = new DataTemplate(LoadMealCandidateItemTemplate);
            Resources.Add("MealCandidateItemTemplate", mealCandidateItemTemplate);

            // layout
            var mainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(16, 0, 16, 20)
            };
            AutomationProperties.SetIsInAccessibleTree(mainLayout, false);

            var mealTypeTitle = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                Style = GetStaticResource<Style>("MainHeadingTextStyle")
            };
            mealTypeTitle.SetBinding(Label.TextProperty, "MealtypeTitle");
            AutomationProperties.SetIsInAccessibleTree(mealTypeTitle, true);
            mainLayout.Children.Add(mealTypeTitle);

            // meals available heading
            var mealsAvailableHeader = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            AutomationProperties.SetIsInAccessibleTree(mealsAvailableHeader, false);
            var toggleMealsAvailable = new TapGestureRecognizer();
            toggleMealsAvailable.SetBinding(TapGestureRecognizer.CommandProperty, "ToggleMealsAvailableCommand");
            mealsAvailableHeader.GestureRecognizers.Add(toggleMealsAvailable);

            var mealsAvailableLabel = new Label
            {
                Style = GetStaticResource<Style>("SecondaryHeadingTextStyle"),
                Margin = new Thickness(0, 10, 0, 0),
                Text = Strings.MealsAvailable
            };
            Grid.SetRow(mealsAvailableLabel, 0);
            Grid.SetColumn(mealsAvailableLabel, 0);
            AutomationProperties.SetIsInAccessibleTree(mealsAvailableLabel, true);
            mealsAvailableHeader.Children.Add(mealsAvailableLabel);

            var mealsAvailableArrow = new Label
            {
                FontFamily = "IconFontSolid",
                Style = GetStaticResource<Style>("MainHeadingTextStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(mealsAvailableArrow, 0);
            Grid.SetColumn(mealsAvailableArrow, 1);
            mealsAvailableArrow.SetBinding(Label.TextProperty, "MealsAvailArrow");
            mealsAvailableArrow.SetBinding(VisualElement.IsVisibleProperty, "MealChoicesEnabled");
            mealsAvailableHeader.Children.Add(mealsAvailableArrow);
            mainLayout.Children.Add(mealsAvailableHeader);

            // meals available list
            MealSelectionListView = new CollectionView
            {
                MinimumHeightRequest = 300
            };
            MealSelectionListView.SetBinding(ItemsView.ItemsSourceProperty, "MealCandidates");
            MealSelectionListView.SetBinding(VisualElement.IsVisibleProperty, "MealsAvailVisible");
            MealSelectionListView.ItemTemplate = mealCandidateItemTemplate;
            mainLayout.Children.Add(MealSelectionListView);

            // meals had heading
            var mealsHadHeader = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            mealsHadHeader.SetBinding(VisualElement.IsVisibleProperty, "MealChoicesEnabled");
            var toggleMealsHad = new TapGestureRecognizer();
            toggleMealsHad.SetBinding(TapGestureRecognizer.CommandProperty, "ToggleMealsHadCommand");
            mealsHadHeader.GestureRecognizers.Add(toggleMealsHad);

            var mealsHadLabel = new Label
            {
                Style = GetStaticResource<Style>("SecondaryHeadingTextStyle"),
                Text = Strings.MealsHad
            };
            Grid.SetRow(mealsHadLabel, 0);
            Grid.SetColumn(mealsHadLabel, 0);
            mealsHadHeader.Children.Add(mealsHadLabel);

            var mealsHadArrow = new Label
            {
                FontFamily = "IconFontSolid",
                Style = GetStaticResource<Style>("MainHeadingTextStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(mealsHadArrow, 0);
            Grid.SetColumn(mealsHadArrow, 1);
            mealsHadArrow.SetBinding(Label.TextProperty, "MealsHadArrow");
            mealsHadHeader.Children.Add(mealsHadArrow);
            mainLayout.Children.Add(mealsHadHeader);

            // meals had list
            MealsHadCollectionView = new CollectionView();
            MealsHadCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "MealsHadCandidates");
            MealsHadCollectionView.SetBinding(VisualElement.IsVisibleProperty, "MealsHadVisible");
            MealsHadCollectionView.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical);
            MealsHadCollectionView.ItemTemplate = new DataTemplate(LoadMealsHadItemTemplate);
            mainLayout.Children.Add(MealsHadCollectionView);

            Content = mainLayout;
        }

        /// <summary>
        /// Looks in the page's resources, including the merged shared dictionary, and then in the
        /// application's. It returns default when the key is missing and throws when the stored
        /// value is not of type T.
        /// </summary>
        private T GetStaticResource<T>(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }
            return default(T);
        }
    }
}
