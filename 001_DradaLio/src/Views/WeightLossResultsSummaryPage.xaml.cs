/*
 * Draws a line chart of the view model's graph points on two layers. GraphBackground holds a stack
 * of labelled horizontal gridlines, and GraphForeground holds the shaded area, the line and the
 * dots. The page hooks the view model when the binding context is set, and any property change on
 * it makes CreateGraph clear both layers and rebuild everything from scratch. Point ratios from
 * the view model are scaled into fixed pixel space using the constants below. The foreground
 * shapes are added fill, then line, then dots, so each later shape is drawn above the ones before
 * it.
 */
using System.Linq;
using DradaLio.Resources;
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using System.Collections.Generic;

namespace DradaLio.Views
{
    public partial class WeightLossResultsSummaryPage : BasePage
    {
        /// <summary>
        /// Set from BindingContext and stays null until a non-null context arrives;
        /// ViewModelPropertyChanged checks for null before drawing.
        /// </summary>
        private WeightLossResultsSummaryPageViewModel viewModel;
        /// <summary>
        /// Number of gridline rows; multiplied by DivisionHeight it fixes the plot height at 150.
        /// </summary>
        private const int DivisionCount = 5;
        private const int DivisionHeight = 30;
        /// <summary>
        /// Width of the y-axis label column; CreateGraph also adds it to every point's X as the
        /// horizontal margin.
        /// </summary>
        private const int AxisLabelWidth = 30;
        private const int GraphWidth = 300;
        public WeightLossResultsSummaryPage()
        {
            InitializeComponent();
            BindingContextChanged += BindingContextChangeHandler;
        }
        private void BindingContextChangeHandler(object sender, System.EventArgs e)
        {
            if (BindingContext != null)
            {
                // The cast throws if the binding context is any other type.
                viewModel = (WeightLossResultsSummaryPageViewModel)BindingContext;
                viewModel.PropertyChanged += ViewModelPropertyChanged;
            }
        }
        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }
            // Every property change triggers a full redraw, whichever property raised it.
            CreateGraph();
        }
        void CreateGraph()
        {
            // Both layers are cleared first so a redraw never stacks shapes, and so an unusable
            // data set leaves an empty graph.
            GraphBackground.Children.Clear();
            GraphForeground.Children.Clear();
            // A line needs at least two points, and equal bounds give no vertical spread to label.
            if (viewModel.GraphPoints == null ||
                viewModel.GraphPoints.Count < 2 ||
                viewModel.GraphMaximum == viewModel.GraphMinimum)
            {
                return;
            }
            CreateGraphBackground();
            int graphHeight = DivisionHeight * DivisionCount;
            int graphVerticalMargin = 24;
            int graphHorizontalMargin = AxisLabelWidth;
            int graphWidth = GraphWidth;
            List<Point> points = new List<Point>();
            foreach (var item in viewModel.GraphPoints)
            {
                // Ratios map linearly into pixels: XRatio 0.5 gives 300*0.5+30 = 180 and YRatio
                // 0.2 gives 150*0.2+24 = 54, so a larger YRatio lands lower on screen.
                int xPosition = (int)((decimal)graphWidth * item.XRatio + (decimal)graphHorizontalMargin);
                int yPosition = (int)((decimal)graphHeight * item.YRatio + (decimal)graphVerticalMargin);
                points.Add(new Point(xPosition, yPosition));
            }
            // Graph main line    
            CreateGraphFill(graphHeight, points);
            // The line is added after the fill so it is drawn over the shaded area, and the dots
            // come last so they sit on top of the line.
            CreateGraphLine(points);
            CreateGraphDots(points);
        }
        void CreateGraphLine(List<Xamarin.Forms.Point> points)
        {
            var pointCollection = new PointCollection();
            // The first point becomes the figure's StartPoint, so only the remaining points go
            // into the polyline.
            foreach (Point point in points.Skip(1))
            {
                pointCollection.Add(point);
            }
            Path line = new Path
            {
                Stroke = new SolidColorBrush(Color.FromHex("02593D")),
                StrokeThickness = 3,
                Data = new PathGeometry
                {
                    Figures = new PathFigureCollection
                    {
                        new PathFigure
                        {
                            StartPoint = points.First(),
                            Segments = new PathSegmentCollection
                            {
                                new PolyLineSegment(pointCollection)
                            }
                        }
                    }
                }
            };
            GraphForeground.Children.Add(line);
        }
        void CreateGraphFill(int graphHeight, List<Xamarin.Forms.Point> points)
        {
            var pointCollection = new PointCollection();
            foreach (Point point in points.Skip(1))
            {
                pointCollection.Add(point);
            }
            Point firstPoint = points.First();
            Point lastPoint = points.Last();
            // Two extra corners at y = graphHeight drop straight down from the last point and run
            // back under the first, closing the shape so the gradient fills the area below the
            // line.
            pointCollection.Add(new Xamarin.Forms.Point(lastPoint.X, graphHeight));
            pointCollection.Add(new Xamarin.Forms.Point(firstPoint.X, graphHeight));
            // The gradient runs top to bottom in the shape's own bounds, fading from mostly opaque
            // green to fully transparent.
            Path lineFill = new Path
            {
                Fill = new LinearGradientBrush
                {
                    StartPoint = new Point(0, 0),
                    EndPoint = new Point(0, 1),
                    GradientStops = new GradientStopCollection
                        {
                            new GradientStop { Color = Color.FromHex("CC66A040"), Offset = 0.0f },
                            new GradientStop { Color = Color.FromHex("0066A040"), Offset = 1f }
                        },
                },
                StrokeThickness = 3,
                Data = new PathGeometry
                {
                    Figures = new PathFigureCollection
                    {
                        new PathFigure
                        {
                            StartPoint = points.First(),
                            Segments = new PathSegmentCollection
                            {
                                new PolyLineSegment(pointCollection)
                            }
                        }
                    }
                }
            };
            GraphForeground.Children.Add(lineFill);
        }
        void CreateGraphDots(List<Xamarin.Forms.Point> points)
        {
            foreach (Point point in points)
            {
                // One ring per point, filled white so it hides the line beneath its centre.
                Path dot = new Path()
                {
                    Fill = new SolidColorBrush(Color.White),
                    Stroke = new SolidColorBrush(Color.FromHex("02593D")),
                    StrokeThickness = 3,
                    Data = new EllipseGeometry()
                    {
                        Center = point,
                        RadiusX = 5,
                        RadiusY = 5
                    }
                };
                GraphForeground.Children.Add(dot);
            }
        }
        void CreateGraphBackground()
        {
            // Graph axis    
            decimal maxValue = (decimal)viewModel.GraphMaximum;
            decimal minValue = (decimal)viewModel.GraphMinimum;
            // Step between gridline labels across DivisionCount rows: max 80 and min 60 give 20/4
            // = 5, producing labels 80, 75, 70, 65 and 60 from top to bottom.
            decimal range = (maxValue - minValue) / (DivisionCount - 1);
            for (int i = 0; i < DivisionCount; i++)
            {
                // The int cast truncates toward zero, so fractional steps show truncated labels.
                int yAxisNumber = (int)(maxValue - (i * range));
                Label yAxisLabel = new Label
                {
                    Text = yAxisNumber.ToString(),
                    HeightRequest = DivisionHeight,
                    WidthRequest = AxisLabelWidth,
                    VerticalTextAlignment = TextAlignment.End,
                };
                // A one-pixel grey rule aligned to the bottom of its row, level with the label
                // text, which is also aligned to End.
                BoxView yAxisLine = new BoxView
                {
                    BackgroundColor = Color.FromHex("c5c5c5"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = 1,
                    WidthRequest = GraphWidth
                };
                StackLayout divisionLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        yAxisLabel,
                        yAxisLine
                    }
                };
                // Rows are appended top to bottom, so the first row, labelled with the maximum, is
                // uppermost.
                GraphBackground.Children.Add(divisionLayout);
            }
        }
    }
}
