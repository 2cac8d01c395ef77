/*
 * Builds a white scrolling page in code with two tappable cards whose taps run commands bound by
 * name from the binding context.
 */
using DradaLio.Extensions;
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class MoreTabs : BasePage
    {
        public MoreTabs()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the whole view tree in code and sets Content last.
        /// </summary>
        void InitializeComponent()
        {
            SetValue(IsTitleBarVisibleProperty, false);
            SetValue(IsNavigationBarVisibleProperty, false);

            Title = (string)new TranslateExtension { Text = "More" }.ProvideValue(null);

            Grid grid = new Grid
            {
                BackgroundColor = Color.White
            };

            StackLayout mainStackLayout = new StackLayout()
            {
                Padding = (Thickness)Application.Current.Resources["DefaultStackLayoutPadding"],
                Spacing = 25,
                Margin = new Thickness(0, 40, 0, 40)
            };
            Grid.SetRow(mainStackLayout, 1);

            TapGestureRecognizer ordernowTapGestureRecognizer = new TapGestureRecognizer();
            ordernowTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(MoreTabsViewModel.OrderNowCommand)));

            Frame ordernowFrame = new Frame
            {
                BackgroundColor = Color.FromHex("#ECECEC"),
                BorderColor = Color.Transparent,
                CornerRadius = 20,
                HasShadow = false,

                Content = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 20,

                    Children =
                    {
                        new Image()
                        {
                            HeightRequest = Device.RuntimePlatform == Device.iOS ? 50 : 40,
                            Source = ImageSource.FromFile("Tab_Ordernow")
                        },
                        new Label()
                        {
                            Text="Order Now",
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Center,
                            Style = ((Style)Application.Current.Resources["LargeBodyTextStyle"])
                        }
                    }
                }
            };

            ordernowFrame.GestureRecognizers.Add(ordernowTapGestureRecognizer);

            TapGestureRecognizer profileTapGestureRecognizer = new TapGestureRecognizer();
            profileTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(MoreTabsViewModel.ProfileCommand)));

            Frame profileFrame = new Frame
            {
                BackgroundColor = Color.FromHex("#ECECEC"),
                BorderColor = Color.Transparent,
                CornerRadius = 20,
                HasShadow = false,

                Content = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 20,
                    Padding = new Thickness(10, 0, 0, 0),

                    Children =
                    {
                        new Image()
                        {
                            HeightRequest = Device.RuntimePlatform == Device.iOS ? 50 : 40,
                            Source = ImageSource.FromFile("Tab_Profile")
                        },
                        new Label()
                        {
                            Text="Profile",
                            VerticalTextAlignment =TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Center,
                            Style = ((Style)Application.Current.Resources["LargeBodyTextStyle"])
                        }
                    }
                }
            };

            profileFrame.GestureRecognizers.Add(profileTapGestureRecognizer);

            StackLayout menuStackLayout = new StackLayout()
            {
                Spacing = 20,
                Children =
                {
                    ordernowFrame,
                    profileFrame
                }
            };

            mainStackLayout.Children.Add(menuStackLayout);

            ScrollView scrollView = new ScrollView
            {
                Content = mainStackLayout
            };

            grid.Children.Add(scrollView);

            Content = grid;
        }
    }
}
