/*
 * Draws a weight graph on this page and sets screen-reader properties for its controls. The
 * constructor subscribes to binding-context changes, that handler subscribes to the view model's
 * property changes, and every such change rebuilds the graph through CreateGraph. CreateGraph
 * clears the background and foreground layers and stops if the data cannot be drawn. Otherwise it
 * adds five labelled axis rows to the background, scales each ratio point into pixels, and adds
 * the fill, the line and then the dots to the foreground in that order. The accessibility setup
 * marks which containers and labels the screen reader visits.
 */
using DradaLio.Resources;
using DradaLio.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace DradaLio.Views
{
    public partial class WeightLossResultsPage : BasePage
    {
        #region private members

        /// <summary>
        /// Set whenever the binding context changes; it stays null while the context is not this
        /// view model type, and the graph handlers return early in that case.
        /// </summary>
        private WeightLossResultsPageViewModel viewModel;
        /// <summary>
        /// The five axis rows give four gaps, so the plot is 4 * 30 = 120 pixels tall.
        /// </summary>
        private const int DivisionCount = 5;
        private const int DivisionHeight = 30;
        private const int AxisLabelWidth = 30;
        private const int GraphWidth = 300;

        #endregion

        public void SetAutomationProperties()
        {
            WeightTrackerTitleAndToggle.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            WeightTrackerTitleAndToggle.SetValue(AutomationProperties.HelpTextProperty, "Activate this to hide or show your weight-in reminder.");
            WeighInReminderGrid.SetValue(AutomationProperties.NameProperty, Strings.TimeForWeeklyWeighInText);
            WeighInReminderGrid.SetValue(AutomationProperties.HelpTextProperty, "Activate this to submit a new weigh-in update.");
            // The reminder's label and button leave the accessibility tree, so the grid is read as
            // a single item with the name and help text set above.
            WeighInReminderLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            WeighInReminderButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            PeriodSegmentedControl.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            PeriodSegmentedControl.SetValue(AutomationProperties.NameProperty, "Segmented period control (month, quarter, year)");
            // The stat views are set up again on each binding-context change rather than once,
            // because this page listens for the "BindingContext" property name.
            this.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "BindingContext")
                {
                    SetAutomationPropertiesOfYourStatsControls();
                }
            };
        }

        private void SetAutomationPropertiesOfYourStatsControls()
        {
            SetAutomationPropertiesOfLabels(YourStatsGoalWeightPancakeView);
            SetAutomationPropertiesOfLabels(YourStatsStartWeightPancakeView);
            SetAutomationPropertiesOfLabels(YourStatsCurrentWeightPancakeView);
            SetAutomationPropertiesOfLabels(YourStatsTodaysLossPancakeView);
            SetAutomationPropertiesOfLabels(YourStatsAveragelossPancakeView);
            SetAutomationPropertiesOfLabels(YourStatsLossToDatePancakeView);
            SetAutomationPropertiesOfLabels(YourStatsBMIPancakeView);
            SetAutomationPropertiesOfLabels(YourStatsWaistPancakeView);
            SetAutomationPropertiesOfLabels(YourStatsCentimetresLostPancakeView);
        }

        /// <summary>
        /// Expects the view's first StackLayout child to hold Label children; First throws if
        /// either is missing. The first label is the title and the last is the amount, so both
        /// refer to the same label when there is only one. The container and the stack are hidden
        /// so the reader visits the two labels on their own.
        /// </summary>
        private void SetAutomationPropertiesOfLabels(Xamarin.Forms.PancakeView.PancakeView pv)
        {
            pv.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            var sl = pv.Children.OfType<StackLayout>().First();
            var children = sl.Children.OfType<Label>().ToList();
            var title = children.First();
            var amount = children.Last();
            sl.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            title.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            amount.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        }

        public WeightLossResultsPage()
        {
            InitializeComponent();
            // Attached before any binding context is assigned, so the first assignment is also
            // handled.
            BindingContextChanged += BindingContextChangeHandler;
            SetAutomationProperties();
        }

        private void BindingContextChangeHandler(object sender, EventArgs e)
        {
            viewModel = BindingContext as WeightLossResultsPageViewModel;
            if(viewModel == null) return;

            // Any property change on the view model redraws the whole graph, not only changes to
            // the graph values.
            viewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(viewModel == null) return;

            CreateGraph();
        }

        private void CreateGraph()
        {
            // Clearing before the check means data that cannot be drawn leaves an empty graph
            // instead of old shapes.
            GraphBackground.Children.Clear();
            GraphForeground.Children.Clear();

            // Fewer than two points cannot form a line. Equal maximum and minimum would give all
            // five axis labels the same value.
            if (viewModel.GraphPoints == null || viewModel.GraphPoints.Count < 2 || viewModel.GraphMaximum == viewModel.GraphMinimum)
            {
                return; //unable to draw graph.
            }

            CreateGraphBackground();

            // The plot spans the four gaps between five axis lines of height 30 (4 * 30 = 120).
            var graphHeight = (DivisionCount - 1) * DivisionHeight;
            var xOffset = AxisLabelWidth;
            // Each axis row is DivisionHeight tall with its grid line at the bottom, so the plot
            // is shifted down to start on the first line.
            var yOffset = DivisionHeight;
            var graphWidth = GraphWidth;

            var points = new List<Point>();
            foreach (var dataPoint in viewModel.GraphPoints)
            {
                // XRatio and YRatio are scaled onto a 300 by 120 area and truncated to whole
                // pixels; an XRatio of 0.5 gives 300 * 0.5 + 30 = 180.
                var x = (int)((decimal)graphWidth * dataPoint.XRatio + xOffset);
                // A YRatio of 0 gives y = 30 and a YRatio of 1 gives 120 + 30 = 150.
                var y = (int)((decimal)graphHeight * dataPoint.YRatio + yOffset);
                points.Add(new Point(x, y));
            }

            // Passes 120 + 30 = 150, the y of the baseline that the fill drops down to.
            CreateGraphFill(graphHeight + yOffset, points);
            CreateGraphLine(points);
            CreateGraphDots(points);
        }

        private void CreateGraphLine(List<Point> points)
        {
            var graphLinePoints = new PointCollection();
            
            // The first point becomes the figure's StartPoint, so it is skipped here and the
            // segment begins at the second point.
            foreach (var point in points.Skip(1))
            {
                graphLinePoints.Add(point);
            }

            var geometry = new PathGeometry()
            {
                Figures = new PathFigureCollection
                {
                    new PathFigure
                    {
                        StartPoint = points.First(),
                        Segments = new PathSegmentCollection
                        {
                            new PolyLineSegment(graphLinePoints)
                        }
                    }
                }
            };
            var path = new Path()
            {
                Stroke = new SolidColorBrush(Color.FromHex("02593D")),
                StrokeThickness = 3,
                Data = geometry
            };
            GraphForeground.Children.Add(path);
        }

        /// <summary>
        /// The graphHeight parameter is the baseline y, not a height. The outline follows the data
        /// points, drops to the baseline under the last point, then runs back to under the first
        /// point, enclosing the area below the curve.
        /// </summary>
        private void CreateGraphFill(int graphHeight, List<Point> points)
        {
            var graphFillPoints = new PointCollection();

            foreach (var point in points.Skip(1))
            {
                graphFillPoints.Add(point);
            }

            var firstPoint = points.First();
            var lastPoint = points.Last();

            graphFillPoints.Add(new Point(lastPoint.X, graphHeight));
            graphFillPoints.Add(new Point(firstPoint.X, graphHeight));

            var geometry = new PathGeometry()
            {
                Figures = new PathFigureCollection
                {
                    new PathFigure
                    {
                        StartPoint = points.First(),
                        Segments = new PathSegmentCollection
                        {
                            new PolyLineSegment(graphFillPoints)
                        }
                    }
                }
            };
            // Both stops use the same color. With eight-digit ARGB hex, alpha falls from CC at the
            // top to 00 at the bottom, so the fill fades out downward.
            var path = new Path()
            {
                Fill = new LinearGradientBrush
                {
                    StartPoint = new Point(0, 0),
                    EndPoint = new Point(0, 1),
                    GradientStops = new GradientStopCollection
                    {
                        new GradientStop { Color = Color.FromHex("CC66A040"), Offset = 0 },
                        new GradientStop { Color = Color.FromHex("0066A040"), Offset = 1 }
                    }
                },
                StrokeThickness = 3,
                Data = geometry
            };

            GraphForeground.Children.Add(path);
        }

        private void CreateGraphDots(List<Point> points)
        {
            // One dot is drawn at every scaled point. Added after the line, each dot has a radius
            // of 5, a white fill and the same outline color as the line.
            foreach (var point in points)
            {
                var p = new Path()
                {
                    Fill = new SolidColorBrush(Color.White),
                    Stroke = new SolidColorBrush(Color.FromHex("02593D")),
                    StrokeThickness = 3,
                    Data = new EllipseGeometry
                    {
                        Center = point,
                        RadiusX = 5,
                        RadiusY = 5
                    }
                };

                GraphForeground.Children.Add(p);
            }
        }

        private void CreateGraphBackground()
        {
            var maxAmount = (decimal) viewModel.GraphMaximum;
            var minAmount = (decimal) viewModel.GraphMinimum;
            // Example: maximum 90 and minimum 70 give delta 5 and labels 90, 85, 80, 75, 70 from
            // top to bottom.
            var delta = (maxAmount - minAmount) / (DivisionCount - 1);

            for (var i = 0; i < DivisionCount; i++)
            {
                // The int cast truncates toward zero. With a maximum of 80.5 and a minimum of 70,
                // delta is 2.625, so the second label is 77.875, shown as 77.
                var axisValue = (int)(maxAmount - i * delta);
                var stopLabel = new Label
                {
                    Text = axisValue.ToString(),
                    HeightRequest = DivisionHeight,
                    WidthRequest = AxisLabelWidth,
                    VerticalTextAlignment = TextAlignment.End,
                };
                // The line is fixed at 300 wide to match GraphWidth, beside the 30-wide label.
                var stopLine = new BoxView
                {
                    BackgroundColor = Color.FromHex("c5c5c5"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = 1,
                    WidthRequest = 300,
                };
                // The label text and the one-pixel line are both aligned to the bottom of the
                // 30-pixel row, so each value sits on its grid line.
                var stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        stopLabel,
                        stopLine
                    }
                };

                GraphBackground.Children.Add(stackLayout);
            }
        }
    }
}
