/*
 * Builds in code the view for one completed-workout entry on the activity tracker results page,
 * and looks up styles, colors and converters by key. CreateCompletedWorkoutItem returns a new grid
 * that wraps a frame. The frame's background, thumbnail, status icon and three labels bind to
 * properties of the item's binding context, while the placeholder images bind to the page's own
 * context. LookupStaticResource checks the page resources before the application resources, so a
 * page entry with the same key takes precedence, and a key found in neither gives null.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DradaLio.Views
{
    public partial class ActiveAteActivityTrackerResultsPage : BasePage
    {
        /// <summary>
        /// Each call builds a new view tree, and all item data arrives through bindings resolved
        /// against whatever binding context the returned root inherits.
        /// </summary>
        private View CreateCompletedWorkoutItem()
        {
            var root = new Grid
            {
                RowSpacing = 3d
            };

            var frame = new Frame
            {
                Style = (Style)LookupStaticResource("CompletedFrameAccordionStyle")
            };
            Grid.SetRow(frame, 0);

            // Both triggers match the bound IsCompleted value against the strings "False" and
            // "True". TargetNullValue makes a null source value count as "False", so an item
            // without the flag gets the grey background.
            var notCompletedTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsCompleted") { TargetNullValue = "False" },
                Value = "False"
            };
            notCompletedTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = Color.FromHex("#ececec")
            });
            frame.Triggers.Add(notCompletedTrigger);

            var completedTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsCompleted") { TargetNullValue = "False" },
                Value = "True"
            };
            completedTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = LookupStaticResource("NastyGreen")
            });
            frame.Triggers.Add(completedTrigger);

            var content = new Grid();
            // The first row takes whatever height the two Auto rows leave after sizing to the
            // category and time labels; the thumbnail and icon span all three rows.
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The star weights 0.40, 0.20 and 0.60 add up to 1.2, so the columns get 1/3, 1/6 and
            // 1/2 of the width. For example, 360 units splits into 120, 60 and 180.
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.40, GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.20, GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.60, GridUnitType.Star) });

            var thumbnail = new CachedImage
            {
                StyleId = "MicrowaveMovesFrameImage",
                Margin = new Thickness(10d, 10d, 10d, 10d),
                Aspect = Aspect.AspectFill
            };
            Grid.SetRow(thumbnail, 0);
            Grid.SetRowSpan(thumbnail, 3);
            Grid.SetColumn(thumbnail, 0);
            thumbnail.SetBinding(CachedImage.SourceProperty, new Binding("ThumbnailTile"));
            // Both placeholders bind through source: this to the page's BindingContext, not the
            // item's, so every entry built here shows the same placeholder from the page's context
            // while the tile loads or fails.
            thumbnail.SetBinding(CachedImage.LoadingPlaceholderProperty,
                new Binding("BindingContext.PlaceHolderActivityCompletedWorkoutImg", source: this));
            thumbnail.SetBinding(CachedImage.ErrorPlaceholderProperty,
                new Binding("BindingContext.PlaceHolderActivityCompletedWorkoutImg", source: this));
            content.Children.Add(thumbnail);

            var statusIcon = new SvgCachedImage
            {
                Margin = new Thickness(5d, 5d, 5d, 5d)
            };
            Grid.SetRow(statusIcon, 0);
            Grid.SetRowSpan(statusIcon, 3);
            Grid.SetColumn(statusIcon, 1);
            // The SVG converter receives IsCompleted and ActivityResponse in that order, and its
            // result becomes the icon source; changing either value reruns the conversion.
            var statusBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)LookupStaticResource("SvgConverter")
            };
            statusBinding.Bindings.Add(new Binding("IsCompleted"));
            statusBinding.Bindings.Add(new Binding("ActivityResponse"));
            statusIcon.SetBinding(CachedImage.SourceProperty, statusBinding);
            content.Children.Add(statusIcon);

            var titleLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                Padding = new Thickness(0d, 0d, 10d, 0d),
                FontFamily = "HeadingFontBold",
                TextTransform = TextTransform.Uppercase,
                TextColor = Color.FromHex("#02593D")
            };
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 2);
            titleLabel.SetBinding(Label.TextProperty, new Binding("ActivityTitle"));
            content.Children.Add(titleLabel);

            var categoryLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                Padding = new Thickness(0d, 0d, 10d, 0d),
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "BaseFontBold"
            };
            Grid.SetRow(categoryLabel, 1);
            Grid.SetColumn(categoryLabel, 2);
            categoryLabel.SetBinding(Label.TextProperty, new Binding("Category"));
            content.Children.Add(categoryLabel);

            var timeLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                Padding = new Thickness(0d, 0d, 10d, 0d),
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "BaseFontBold"
            };
            Grid.SetRow(timeLabel, 2);
            Grid.SetColumn(timeLabel, 2);
            timeLabel.SetBinding(Label.TextProperty, new Binding("ActivityTime"));
            content.Children.Add(timeLabel);

            frame.Content = content;
            root.Children.Add(frame);

            // Attaching a fresh name scope to each root lets FindByName on that root find the
            // thumbnail. Because every entry registers the same name in its own scope, the names
            // do not collide.
            var nameScope = new NameScope();
            NameScope.SetNameScope(root, nameScope);
            ((INameScope)nameScope).RegisterName("MicrowaveMovesFrameImage", thumbnail);

            return root;
        }

        private object LookupStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Callers cast this result to Style or IMultiValueConverter, so a missing key becomes
            // a null style or converter rather than an error here.
            return null;
        }
    }
}
