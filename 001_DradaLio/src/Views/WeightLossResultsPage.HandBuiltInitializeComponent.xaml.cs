/*
 * Builds the weight-loss results page's visual tree in code, binding each control to a view-model
 * property or command by name. The page stacks a tappable title row, a weigh-in reminder row, a
 * period selector, a layered graph area with four date labels, and a three-by-three grid of stat
 * cards.
 */
using DradaLio.ViewModels;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace DradaLio.Views
{
    /// <inheritdoc />
    public partial class WeightLossResultsPage : BasePage
    {
        /// <summary>
        /// Bindings give only paths, so they resolve against whatever BindingContext the page
        /// receives later. GraphBackground and GraphForeground share cell 0,0, so the foreground
        /// draws over the background.
        /// </summary>
        private void InitializeComponent()
        {
            WeightLossResultsPageRoot = this;
            SetBinding(TitleProperty, nameof(WeightLossResultsPageViewModel.Title));

            var toggleTap = new TapGestureRecognizer();
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty,
                nameof(WeightLossResultsPageViewModel.ToggleWeightTrackingCollapseCommand));

            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };
            titleLabel.SetBinding(Label.TextProperty, nameof(WeightLossResultsPageViewModel.Title));

            var collapseSymbolLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            collapseSymbolLabel.SetBinding(Label.TextProperty,
                nameof(WeightLossResultsPageViewModel.WeightTrackingCollapseSymbol));

            WeightTrackerTitleAndToggle = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            WeightTrackerTitleAndToggle.GestureRecognizers.Add(toggleTap);
            WeightTrackerTitleAndToggle.Children.Add(titleLabel, 0, 0);
            WeightTrackerTitleAndToggle.Children.Add(collapseSymbolLabel, 1, 0);

            var reminderLabelTap = new TapGestureRecognizer();
            reminderLabelTap.SetBinding(TapGestureRecognizer.CommandProperty,
                nameof(WeightLossResultsPageViewModel.NavigateUpdateRequested));

            WeighInReminderLabel = new Label
            {
                Text = "It's time for your weigh-in",
                VerticalOptions = LayoutOptions.Center
            };
            WeighInReminderLabel.GestureRecognizers.Add(reminderLabelTap);

            WeighInReminderButton = new Button
            {
                Text = "Update",
                VerticalOptions = LayoutOptions.Center
            };
            WeighInReminderButton.SetBinding(Button.CommandProperty,
                nameof(WeightLossResultsPageViewModel.NavigateUpdateRequested));

            WeighInReminderGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            WeighInReminderGrid.SetBinding(VisualElement.IsVisibleProperty,
                nameof(WeightLossResultsPageViewModel.UpdateReminderVisible));
            WeighInReminderGrid.Children.Add(WeighInReminderLabel, 0, 0);
            WeighInReminderGrid.Children.Add(WeighInReminderButton, 1, 0);

            var reminderSeparator = new BoxView
            {
                HeightRequest = 1,
                Color = Color.LightGray
            };
            reminderSeparator.SetBinding(VisualElement.IsVisibleProperty,
                nameof(WeightLossResultsPageViewModel.UpdateReminderVisible));

            PeriodSegmentedControl = new SfSegmentedControl();
            PeriodSegmentedControl.SetBinding(SfSegmentedControl.SelectedIndexProperty,
                nameof(WeightLossResultsPageViewModel.SelectedPeriodIndex));

            var dateRangeLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            dateRangeLabel.SetBinding(Label.TextProperty,
                nameof(WeightLossResultsPageViewModel.DateRangeDisplay));

            GraphBackground = new StackLayout { Spacing = 0 };
            GraphForeground = new AbsoluteLayout();

            var graph = new Grid { HeightRequest = 200 };
            graph.Children.Add(GraphBackground, 0, 0);
            graph.Children.Add(GraphForeground, 0, 0);

            var graphDates = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            graphDates.Children.Add(CreateGraphDateLabel(nameof(WeightLossResultsPageViewModel.GraphDateOne)), 0, 0);
            graphDates.Children.Add(CreateGraphDateLabel(nameof(WeightLossResultsPageViewModel.GraphDateTwo)), 1, 0);
            graphDates.Children.Add(CreateGraphDateLabel(nameof(WeightLossResultsPageViewModel.GraphDateThree)), 2, 0);
            graphDates.Children.Add(CreateGraphDateLabel(nameof(WeightLossResultsPageViewModel.GraphDateFour)), 3, 0);

            YourStatsGoalWeightPancakeView = CreateStatView("Goal weight",
                nameof(WeightLossResultsPageViewModel.GoalWeight), "{0:N1}kg");
            YourStatsStartWeightPancakeView = CreateStatView("Start weight",
                nameof(WeightLossResultsPageViewModel.StartWeight), "{0:N1}kg");
            YourStatsCurrentWeightPancakeView = CreateStatView("Current weight",
                nameof(WeightLossResultsPageViewModel.CurrentWeight), "{0:N1}kg");
            YourStatsTodaysLossPancakeView = CreateStatView("Today's loss",
                nameof(WeightLossResultsPageViewModel.TodaysLoss), "{0}");
            YourStatsAveragelossPancakeView = CreateStatView("Average loss",
                nameof(WeightLossResultsPageViewModel.AverageWeightLoss), "{0:N1}kg");
            YourStatsLossToDatePancakeView = CreateStatView("Loss to date",
                nameof(WeightLossResultsPageViewModel.TotalWeightLoss), "{0:N1}kg");
            YourStatsBMIPancakeView = CreateStatView("BMI",
                nameof(WeightLossResultsPageViewModel.Bmi), "{0:N1}");
            YourStatsWaistPancakeView = CreateStatView("Waist",
                nameof(WeightLossResultsPageViewModel.CurrentWaist), "{0}cm");
            YourStatsCentimetresLostPancakeView = CreateStatView("Centimetres lost",
                nameof(WeightLossResultsPageViewModel.TotalWaistLoss), "{0}cm");

            var stats = new Grid
            {
                ColumnSpacing = 8,
                RowSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            stats.Children.Add(YourStatsGoalWeightPancakeView, 0, 0);
            stats.Children.Add(YourStatsStartWeightPancakeView, 1, 0);
            stats.Children.Add(YourStatsCurrentWeightPancakeView, 2, 0);
            stats.Children.Add(YourStatsTodaysLossPancakeView, 0, 1);
            stats.Children.Add(YourStatsAveragelossPancakeView, 1, 1);
            stats.Children.Add(YourStatsLossToDatePancakeView, 2, 1);
            stats.Children.Add(YourStatsBMIPancakeView, 0, 2);
            stats.Children.Add(YourStatsWaistPancakeView, 1, 2);
            stats.Children.Add(YourStatsCentimetresLostPancakeView, 2, 2);

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = 16,
                    Spacing = 12,
                    Children =
                    {
                        WeightTrackerTitleAndToggle,
                        WeighInReminderGrid,
                        reminderSeparator,
                        PeriodSegmentedControl,
                        dateRangeLabel,
                        graph,
                        graphDates,
                        new Label { Text = "Your stats", FontAttributes = FontAttributes.Bold },
                        stats
                    }
                }
            };
        }

        private static Label CreateGraphDateLabel(string datePath)
        {
            var dateLabel = new Label
            {
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center
            };
            dateLabel.SetBinding(Label.TextProperty, datePath);
            return dateLabel;
        }

        private static Xamarin.Forms.PancakeView.PancakeView CreateStatView(string caption, string valuePath, string valueFormat)
        {
            var valueLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The format is applied to the bound value, so 72.34 with "{0:N1}kg" shows as 72.3kg.
            valueLabel.SetBinding(Label.TextProperty, valuePath, stringFormat: valueFormat);

            return new Xamarin.Forms.PancakeView.PancakeView
            {
                CornerRadius = 8,
                Padding = 8,
                BackgroundColor = Color.White,
                Content = new StackLayout
                {
                    Spacing = 4,
                    Children =
                    {
                        new Label
                        {
                            Text = caption,
                            FontSize = 12,
                            HorizontalTextAlignment = TextAlignment.Center
                        },
                        valueLabel
                    }
                }
            };
        }
    }
}
