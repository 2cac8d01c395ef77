/*
 * Builds the weight-loss update page entirely in code: a scrolling vertical stack with weight and
 * waist pickers, two photo tiles, a notes editor and a submit button, all bound by property name
 * to the page's binding context. InitializeComponent creates a header style and stores a negating
 * converter in the page resources, then calls CreatePhotoGrid twice to build the front and side
 * tiles with the same layering. Colors and styles come from application-wide resources through
 * FindResource, and localized text through Translate.
 */
using DradaLio.Converters;
using DradaLio.Extensions;
using DradaLio.Resources;
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    public partial class WeightLossUpdatePage : BasePage
    {
        /// <summary>
        /// Assigned by InitializeComponent from CreatePhotoGrid and null until it runs.
        /// </summary>
        private Grid FrontPhotoGrid;

        private Grid SidePhotoGrid;

        private Editor NotesEditor;

        private void InitializeComponent()
        {
            var negateBool = new NegateBooleanValueConverter();

            var sectionalHeaderStyle = new Style(typeof(Label))
            {
                BasedOn = FindResource<Style>("LargeBodyTextStyle")
            };
            sectionalHeaderStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            sectionalHeaderStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource<Color>("PrimaryColor") });
            sectionalHeaderStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "HeadingFontRegular" });
            sectionalHeaderStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });

            Title = Translate("WeightLossUpdateTitle");
            Resources.Add("NegateBool", negateBool);
            Resources.Add("WeighInSectionalHeader", sectionalHeaderStyle);

            var mainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(20)
            };

            var descriptionLabel = new Label
            {
                TextType = TextType.Html,
                Text = Translate("WeightLossUpdateDescription"),
                Style = sectionalHeaderStyle
            };
            mainLayout.Children.Add(descriptionLabel);

            mainLayout.Children.Add(new Label { Text = "What's your current weight?" });

            var weightPanel = new PancakeView
            {
                Margin = new Thickness(0, 10, 0, 0),
                CornerRadius = new CornerRadius(10),
                BackgroundColor = FindResource<Color>("OffWhiteColor")
            };
            Grid.SetRow(weightPanel, 2);
            var weightPicker = new Picker { Title = "Weight" };
            weightPicker.SetBinding(Picker.ItemsSourceProperty, "WeightOptions");
            weightPicker.SetBinding(Picker.SelectedItemProperty, "WeightPickerSelectedItem", BindingMode.TwoWay);
            weightPicker.ItemDisplayBinding = new Binding("Text");
            weightPicker.Margin = new Thickness(100, 0, 100, 0);
            weightPicker.HorizontalTextAlignment = TextAlignment.Center;
            weightPicker.Style = FindResource<Style>("MainHeadingTextStyle");
            weightPanel.Content = weightPicker;
            mainLayout.Children.Add(weightPanel);

            mainLayout.Children.Add(new Label
            {
                Text = "Optional",
                Margin = new Thickness(0, 20, 0, 10),
                Style = sectionalHeaderStyle
            });

            mainLayout.Children.Add(new Label { Text = "What's your waist measurement?" });

            var waistPanel = new PancakeView
            {
                CornerRadius = new CornerRadius(10),
                BackgroundColor = FindResource<Color>("OffWhiteColor")
            };
            var waistPicker = new Picker { Title = "Waist" };
            waistPicker.SetBinding(Picker.ItemsSourceProperty, "WaistOptions");
            waistPicker.SetBinding(Picker.SelectedItemProperty, "WaistPickerSelectedItem", BindingMode.TwoWay);
            waistPicker.ItemDisplayBinding = new Binding("Text");
            waistPicker.Margin = new Thickness(100, 0, 100, 0);
            waistPicker.HorizontalTextAlignment = TextAlignment.Center;
            waistPicker.Style = FindResource<Style>("MainHeadingTextStyle");
            waistPanel.Content = waistPicker;
            mainLayout.Children.Add(waistPanel);

            var photoLayout = new StackLayout
            {
                HeightRequest = 200,
                Margin = new Thickness(0, 10, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 20
            };

            FrontPhotoGrid = CreatePhotoGrid(
                "Front",
                "FrontPhotoPath",
                "FrontPhotoVisible",
                "FrontPhotoRequested",
                "Front photo",
                Strings.TakeFrontPhotoButtonName,
                Strings.AccessibilityFrontFacingHelpText,
                negateBool);
            photoLayout.Children.Add(FrontPhotoGrid);

            SidePhotoGrid = CreatePhotoGrid(
                "Side",
                "SidePhotoPath",
                "SidePhotoVisible",
                "SidePhotoRequested",
                "Side photo",
                Strings.TakeSidePhotoButtonName,
                Strings.AccessibilitySideFacingPhotoHelpText,
                negateBool);
            photoLayout.Children.Add(SidePhotoGrid);

            mainLayout.Children.Add(photoLayout);

            mainLayout.Children.Add(new Label
            {
                Text = "Add Notes",
                Margin = new Thickness(0, 20, 0, 10),
                Style = sectionalHeaderStyle
            });

            NotesEditor = new Editor
            {
                StyleId = "NotesEditor",
                BackgroundColor = FindResource<Color>("OffWhiteColor"),
                HeightRequest = 100
            };
            NotesEditor.SetBinding(Editor.PlaceholderProperty, "NotesEditorPlaceholderText");
            mainLayout.Children.Add(NotesEditor);

            var submitButton = new Button
            {
                Margin = new Thickness(20, 20),
                Text = "Submit Update",
                Style = FindResource<Style>("PrimaryButtonStyle")
            };
            submitButton.SetBinding(Button.CommandProperty, "NavigateNextRequested");
            Grid.SetRow(submitButton, 5);
            mainLayout.Children.Add(submitButton);

            mainLayout.Children.Add(new BoxView
            {
                HeightRequest = 100,
                BackgroundColor = Color.Transparent
            });

            Content = new ScrollView { Content = mainLayout };
        }

        private Grid CreatePhotoGrid(
            string caption,
            string photoPathProperty,
            string photoVisibleProperty,
            string photoRequestedProperty,
            string photoName,
            string buttonName,
            string buttonHelpText,
            IValueConverter negateBool)
        {
            // The caption also names the tile, so "Front" gives the StyleId "FrontPhotoGrid".
            var grid = new Grid
            {
                StyleId = caption + "PhotoGrid",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var background = new PancakeView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = FindResource<Color>("OffWhiteColor"),
                CornerRadius = new CornerRadius(20)
            };
            // The decorative layers are kept out of the accessibility tree so that screen readers
            // reach only the photo or the button.
            AutomationProperties.SetIsInAccessibleTree(background, false);
            grid.Children.Add(background);

            var addImage = new Image
            {
                Source = "AddImage.png",
                Margin = new Thickness(40, 20, 20, 50)
            };
            AutomationProperties.SetIsInAccessibleTree(addImage, false);
            grid.Children.Add(addImage);

            var captionLabel = new Label
            {
                Text = caption,
                Style = FindResource<Style>("LargeButtonTextStyle"),
                TextColor = FindResource<Color>("PrimaryColor"),
                Margin = new Thickness(0, 140, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center
            };
            AutomationProperties.SetIsInAccessibleTree(captionLabel, false);
            grid.Children.Add(captionLabel);

            // Later children draw on top, so the order is background, plus image, caption, photo,
            // then a transparent button covering the whole tile that takes taps whether or not a
            // photo is shown.
            var photoFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 20f,
                IsClippedToBounds = true,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AutomationProperties.SetIsInAccessibleTree(photoFrame, false);

            var photo = new Image { Aspect = Aspect.AspectFill };
            photo.SetBinding(Image.SourceProperty, photoPathProperty);
            photo.SetBinding(VisualElement.IsVisibleProperty, photoVisibleProperty);
            // The photo is announced only while it is visible.
            photo.SetBinding(AutomationProperties.IsInAccessibleTreeProperty, photoVisibleProperty);
            AutomationProperties.SetName(photo, photoName);
            photoFrame.Content = photo;
            grid.Children.Add(photoFrame);

            var photoButton = new Button
            {
                Style = FindResource<Style>("RegularButtonStyle"),
                BackgroundColor = Color.Transparent,
                CornerRadius = 20
            };
            photoButton.SetBinding(Button.CommandProperty, photoRequestedProperty);
            // Through the negating converter, the button is in the accessibility tree while the
            // photo is not visible, and drops out once the photo shows.
            photoButton.SetBinding(AutomationProperties.IsInAccessibleTreeProperty, new Binding(photoVisibleProperty, converter: negateBool));
            AutomationProperties.SetName(photoButton, buttonName);
            AutomationProperties.SetHelpText(photoButton, buttonHelpText);
            grid.Children.Add(photoButton);

            return grid;
        }

        private static string Translate(string key)
        {
            // Uses the translate markup extension outside XAML by calling ProvideValue with no
            // service provider and casting the result to a string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static T FindResource<T>(string key)
        {
            // The cast throws if the application resource under this key is of a different type.
            return (T)Application.Current.Resources[key];
        }
    }
}
