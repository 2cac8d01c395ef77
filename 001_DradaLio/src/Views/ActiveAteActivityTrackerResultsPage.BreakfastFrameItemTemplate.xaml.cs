/*
 * Builds the visual tree for one breakfast entry: an outer Grid holding a Frame whose background
 * depends on IsCompleted, and inside it a three-row, three-column grid with a thumbnail, an SVG
 * status icon and three right-aligned text labels. LoadDataTemplate creates and binds every
 * element. It relies on FindResource to pull styles, colours and a converter from the parentValues
 * chain or the application resources, and on FindReference to locate the named page root. Most
 * bindings resolve against each item's own BindingContext; the image placeholders instead bind
 * through the page root's BindingContext.
 */
using Xamarin.Forms;

namespace DradaLio.Views
{
    public partial class ActiveAteActivityTrackerResultsPage
    {
        private sealed partial class u
        {
            internal object LoadDataTemplate()
            {
                Grid grid = new Grid();
                // Each call attaches a new NameScope to its own root grid, so the
                // BreakfastFrameImage name registered at the end belongs to this generated item
                // and does not collide with the same name in sibling items.
                Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(grid, nameScope);
                grid.RowSpacing = 3;

                Frame frame = new Frame();
                frame.SetValue(Grid.RowProperty, 0);
                // If the key is found nowhere, FindResource returns null and the cast yields a
                // null Style rather than throwing, so the frame is simply left unstyled.
                frame.Style = (Style)FindResource("CompletedFrameAccordionStyle");
                // Both triggers watch IsCompleted and compare against the strings "False" and
                // "True". TargetNullValue "False" makes a null IsCompleted fall into this first
                // trigger, so an item without a value is shown like an incomplete one.
                frame.Triggers.Add(new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsCompleted") { TargetNullValue = "False" },
                    Value = "False",
                    Setters =
                    {
                        new Setter
                        {
                            Property = VisualElement.BackgroundColorProperty,
                            Value = new Color(0.9254902005195618, 0.9254902005195618, 0.9254902005195618, 1),
                        },
                    },
                });
                frame.Triggers.Add(new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsCompleted") { TargetNullValue = "False" },
                    Value = "True",
                    Setters =
                    {
                        new Setter
                        {
                            Property = VisualElement.BackgroundColorProperty,
                            Value = FindResource("NastyGreen"),
                        },
                    },
                });

                Grid frameGrid = new Grid();
                // The first row takes whatever height remains after the other two rows, which size
                // to their content.
                RowDefinition firstRow = new RowDefinition();
                firstRow.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("*"));
                frameGrid.RowDefinitions.Add(firstRow);
                RowDefinition secondRow = new RowDefinition();
                secondRow.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                frameGrid.RowDefinitions.Add(secondRow);
                RowDefinition thirdRow = new RowDefinition();
                thirdRow.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                frameGrid.RowDefinitions.Add(thirdRow);
                ColumnDefinition firstColumn = new ColumnDefinition();
                // The star widths are proportional. They total 1.20, so the thumbnail column gets
                // 0.40/1.20, a third of the width, the status column gets 0.20/1.20, a sixth, and
                // the text column gets 0.60/1.20, a half.
                firstColumn.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("0.40*"));
                frameGrid.ColumnDefinitions.Add(firstColumn);
                ColumnDefinition secondColumn = new ColumnDefinition();
                secondColumn.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("0.20*"));
                frameGrid.ColumnDefinitions.Add(secondColumn);
                ColumnDefinition thirdColumn = new ColumnDefinition();
                thirdColumn.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("0.60*"));
                frameGrid.ColumnDefinitions.Add(thirdColumn);

                FFImageLoading.Forms.CachedImage thumbnailImage = new FFImageLoading.Forms.CachedImage();
                thumbnailImage.SetValue(Grid.RowProperty, 0);
                // Spanning all three rows lets the image fill the thumbnail column's full height
                // while the labels stack beside it.
                thumbnailImage.SetValue(Grid.RowSpanProperty, 3);
                thumbnailImage.SetValue(Grid.ColumnProperty, 0);
                thumbnailImage.SetValue(View.MarginProperty, new Thickness(10, 10, 10, 10));
                thumbnailImage.Aspect = Aspect.AspectFill;
                thumbnailImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("ThumbnailTile"));
                // The loading and error placeholders both use the same page-level image. They
                // reach it through the element registered as
                // ActiveAteActivityTrackerResultsPageRoot, which FindReference looks up once while
                // the template is built.
                thumbnailImage.SetBinding(FFImageLoading.Forms.CachedImage.LoadingPlaceholderProperty, new Binding("BindingContext.PlaceHolderActivityCompletedWorkoutImg") { Source = FindReference("ActiveAteActivityTrackerResultsPageRoot") });
                thumbnailImage.SetBinding(FFImageLoading.Forms.CachedImage.ErrorPlaceholderProperty, new Binding("BindingContext.PlaceHolderActivityCompletedWorkoutImg") { Source = FindReference("ActiveAteActivityTrackerResultsPageRoot") });
                frameGrid.Children.Add(thumbnailImage);

                FFImageLoading.Svg.Forms.SvgCachedImage statusImage = new FFImageLoading.Svg.Forms.SvgCachedImage();
                statusImage.SetValue(Grid.RowProperty, 0);
                statusImage.SetValue(Grid.RowSpanProperty, 3);
                statusImage.SetValue(Grid.ColumnProperty, 1);
                statusImage.SetValue(View.MarginProperty, new Thickness(5, 5, 5, 5));
                // The icon source is computed from IsCompleted and ActivityResponse together by
                // the SvgConverter resource. A resource under that key that is not an
                // IMultiValueConverter makes this cast throw an InvalidCastException.
                statusImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new MultiBinding()
                {
                    Converter = (IMultiValueConverter)FindResource("SvgConverter"),
                    Bindings =
                    {
                        new Binding("IsCompleted"),
                        new Binding("ActivityResponse"),
                    },
                });
                frameGrid.Children.Add(statusImage);

                // The three labels fill rows 0 to 2 of the text column. Each is right-aligned and
                // padded 10 on its right edge so the text keeps clear of the frame's border.
                Label titleLabel = new Label();
                titleLabel.SetValue(Grid.RowProperty, 0);
                titleLabel.SetValue(Grid.ColumnProperty, 2);
                titleLabel.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                titleLabel.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
                titleLabel.SetValue(Label.FontFamilyProperty, "HeadingFontBold");
                // Uppercasing is done at render time through TextTransform, so the bound
                // ActivityTitle value is left unchanged.
                titleLabel.SetValue(Label.TextTransformProperty, TextTransform.Uppercase);
                titleLabel.SetValue(Label.PaddingProperty, new Thickness(0, 0, 10, 0));
                titleLabel.SetValue(Label.TextColorProperty, new Color(0.007843137718737125, 0.3490196168422699, 0.239215686917305, 1));
                titleLabel.SetBinding(Label.TextProperty, new Binding("ActivityTitle"));
                frameGrid.Children.Add(titleLabel);

                Label categoryLabel = new Label();
                categoryLabel.SetValue(Grid.RowProperty, 1);
                categoryLabel.SetValue(Grid.ColumnProperty, 2);
                categoryLabel.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                categoryLabel.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
                categoryLabel.SetValue(Label.FontFamilyProperty, "BaseFontBold");
                categoryLabel.SetValue(Label.PaddingProperty, new Thickness(0, 0, 10, 0));
                categoryLabel.SetBinding(Label.TextProperty, new Binding("Category"));
                frameGrid.Children.Add(categoryLabel);

                Label timeLabel = new Label();
                timeLabel.SetValue(Grid.RowProperty, 2);
                timeLabel.SetValue(Grid.ColumnProperty, 2);
                timeLabel.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                timeLabel.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
                timeLabel.SetValue(Label.FontFamilyProperty, "BaseFontBold");
                timeLabel.SetValue(Label.PaddingProperty, new Thickness(0, 0, 10, 0));
                timeLabel.SetBinding(Label.TextProperty, new Binding("ActivityTime"));
                frameGrid.Children.Add(timeLabel);

                // The inner grid becomes the frame's content only after all of its children are
                // added, and the frame is then placed in row 0 of the outer grid.
                frame.SetValue(ContentView.ContentProperty, frameGrid);
                grid.Children.Add(frame);
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("BreakfastFrameImage", thumbnailImage);
                // StyleId is filled in only when nothing has set it already, so an existing
                // identifier is kept.
                if (thumbnailImage.StyleId == null)
                    thumbnailImage.StyleId = "BreakfastFrameImage";
                return grid;
            }

            private object FindResource(string key)
            {
                // Searches parentValues in the order the collection yields them, and the first
                // VisualElement whose Resources contain the key wins. Elements that are not
                // VisualElements or have no Resources are skipped.
                foreach (object parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        return value;
                }
                // Application resources are only the fallback, so a key defined along parentValues
                // shadows the same key at application level. Null is returned when neither source
                // has the key.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                    return appValue;
                return null;
            }

            private object FindReference(string name)
            {
                // For each BindableObject in parentValues, asks its attached NameScope, if any,
                // for the name and returns the first non-null match. Objects without a scope are
                // passed over through the null-conditional, and null means the name was found in
                // no scope.
                foreach (object parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        object value = Xamarin.Forms.Internals.NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (value != null)
                            return value;
                    }
                }
                return null;
            }
        }
    }
}
