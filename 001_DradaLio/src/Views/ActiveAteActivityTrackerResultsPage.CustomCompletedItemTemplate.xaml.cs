/*
 * Builds in code the visual tree for one completed-activity list item. The tree is a root grid
 * holding a styled frame, with an inner three-row, three-column grid for a thumbnail, an SVG
 * status icon and three end-aligned labels bound to the item's title, category and time.
 * LoadDataTemplate creates every control fresh on each call and returns the root, so each item
 * gets its own tree and name scope. The frame style, the completed color and the SVG converter
 * come from FindResource. FindResource searches the elements in parentValues first, then
 * application resources, and throws when neither has the key.
 */
#pragma warning disable 1591

using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DradaLio.Views {
    /// <summary>
    /// ActiveAteActivityTrackerResultsPage
    /// </summary>
    public partial class ActiveAteActivityTrackerResultsPage : BasePage {

        private sealed partial class n {

            internal object LoadDataTemplate() {
                var root = new Grid();
                var frame = new Frame();
                var grid = new Grid();
                var thumbnailImage = new CachedImage();
                var statusImage = new SvgCachedImage();
                var titleLabel = new Label();
                var categoryLabel = new Label();
                var timeLabel = new Label();

                // The scope is attached to this call's root, so each item registers its own
                // "CustomCompletedFrameImage" and several items do not clash over the name.
                var nameScope = new NameScope();
                NameScope.SetNameScope(root, nameScope);
                ((INameScope)nameScope).RegisterName("CustomCompletedFrameImage", thumbnailImage);
                // StyleId is given the registered name only when it is still unset, so a value
                // already present is kept.
                if (thumbnailImage.StyleId == null) {
                    thumbnailImage.StyleId = "CustomCompletedFrameImage";
                }

                root.RowSpacing = 3d;

                Grid.SetRow(frame, 0);
                frame.Style = (Style)FindResource("CompletedFrameAccordionStyle");

                // With TargetNullValue set to "False", an item whose IsCompleted is null still
                // matches this trigger and gets the grey background instead of neither color.
                var notCompletedTrigger = new DataTrigger(typeof(Frame)) {
                    Binding = new Binding("IsCompleted") { TargetNullValue = "False" },
                    Value = "False"
                };
                notCompletedTrigger.Setters.Add(new Setter {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.FromHex("#ececec")
                });
                frame.Triggers.Add(notCompletedTrigger);

                // This trigger and the previous one compare against distinct values, so at most
                // one of the two setters applies at a time.
                var completedTrigger = new DataTrigger(typeof(Frame)) {
                    Binding = new Binding("IsCompleted") { TargetNullValue = "False" },
                    Value = "True"
                };
                completedTrigger.Setters.Add(new Setter {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = FindResource("NastyGreen")
                });
                frame.Triggers.Add(completedTrigger);

                // Row 0 takes the height left after the two Auto rows are sized to fit the
                // category and time labels.
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                // Star weights are relative to their sum of 1.15. That gives the columns about
                // 34.8%, 13.0% and 52.2% of the width (0.40/1.15, 0.15/1.15, 0.60/1.15).
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.40*") });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.15*") });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.60*") });

                Grid.SetRow(thumbnailImage, 0);
                // Spanning all three rows lets the thumbnail fill the item's full height in column
                // 0.
                Grid.SetRowSpan(thumbnailImage, 3);
                Grid.SetColumn(thumbnailImage, 0);
                thumbnailImage.Margin = new Thickness(10d, 10d, 10d, 10d);
                thumbnailImage.Aspect = Aspect.AspectFill;
                thumbnailImage.SetBinding(CachedImage.SourceProperty, new Binding("ThumbnailTile"));
                grid.Children.Add(thumbnailImage);

                Grid.SetRow(statusImage, 0);
                Grid.SetRowSpan(statusImage, 3);
                Grid.SetColumn(statusImage, 1);
                statusImage.HeightRequest = 40d;
                // The converter receives the values in the order the bindings are added:
                // IsCompleted first, then ActivityResponse.
                var statusBinding = new MultiBinding {
                    Converter = (IMultiValueConverter)FindResource("SvgConverter")
                };
                statusBinding.Bindings.Add(new Binding("IsCompleted"));
                statusBinding.Bindings.Add(new Binding("ActivityResponse"));
                // SvgCachedImage is used through the SourceProperty it takes from CachedImage, so
                // the converter's result sets the icon source.
                statusImage.SetBinding(CachedImage.SourceProperty, statusBinding);
                grid.Children.Add(statusImage);

                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 2);
                titleLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
                titleLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End");
                titleLabel.FontFamily = "HeadingFontBold";
                titleLabel.TextTransform = TextTransform.Uppercase;
                // The 10-unit right padding keeps the end-aligned text away from the frame's right
                // edge. The two labels below use the same padding.
                titleLabel.Padding = new Thickness(0d, 0d, 10d, 0d);
                titleLabel.TextColor = Color.FromRgb(2, 89, 61);
                titleLabel.SetBinding(Label.TextProperty, new Binding("ActivityTitle"));
                grid.Children.Add(titleLabel);

                // The three labels sit in rows 0, 1 and 2 of column 2, beside the images that span
                // those rows.
                Grid.SetRow(categoryLabel, 1);
                Grid.SetColumn(categoryLabel, 2);
                categoryLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End");
                categoryLabel.Padding = new Thickness(0d, 0d, 10d, 0d);
                categoryLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
                categoryLabel.FontFamily = "BaseFontBold";
                categoryLabel.SetBinding(Label.TextProperty, new Binding("Category"));
                grid.Children.Add(categoryLabel);

                Grid.SetRow(timeLabel, 2);
                Grid.SetColumn(timeLabel, 2);
                timeLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End");
                timeLabel.Padding = new Thickness(0d, 0d, 10d, 0d);
                timeLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
                timeLabel.FontFamily = "BaseFontBold";
                timeLabel.SetBinding(Label.TextProperty, new Binding("ActivityTime"));
                grid.Children.Add(timeLabel);

                // The inner grid is placed in the frame and the frame in the root only after all
                // children are configured.
                frame.Content = grid;
                root.Children.Add(frame);
                return root;
            }

            /// <summary>
            /// Returns the first match in the enumeration order of parentValues. Only elements that
            /// are VisualElements with a non-null Resources dictionary are checked.
            /// </summary>
            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value)) {
                            return value;
                        }
                    }
                }
                // The application dictionary is a fallback, so a key defined on a parent element
                // takes precedence over an application-level key with the same name.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue)) {
                    return applicationValue;
                }
                // No default is returned: a key found in neither place throws, and the item is not
                // built.
                throw new System.Collections.Generic.KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
