/*
 * Builds the home page's visual tree in code rather than XAML: a header card with a logo drawn
 * over it, and a grid of tinted tiles that each open a section through a bound command.
 * InitializeComponent sets the BasePage header properties and bindings and adds an implicit Card
 * style. It then stacks the header grid above the tiles grid. In each tile cell, the translucent
 * frame and the image-and-label content are separate siblings, so the frame's opacity does not
 * fade the content. Row heights and commands are bound by property name, so those names must match
 * the page's binding context or the bindings have no effect.
 */
using System;
using DradaLio.Controls;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveAteHomePage : BasePage
    {
        /// <summary>
        /// Shared by every tile label and Lite Bites span, and looked up through FindResource, so
        /// the key must exist in the application resources before the page is built.
        /// </summary>
        private const string HeadingStyleKey = "MainHeadingWhiteTextStyle";

        /// <summary>
        /// Every tile frame uses this one colour and differs only in its opacity.
        /// </summary>
        private static readonly Color TileColor = Color.FromHex("#02593D");

        /// <summary>
        /// The order matters here: header settings and the Card style are applied before the child
        /// grids are created, and the finished stack is assigned to Content last.
        /// </summary>
        private void InitializeComponent()
        {
            ActiveAteHomePageView = this;

            SetValue(BasePage.IsTitleBarVisibleProperty, false);
            SetValue(BasePage.IsNavigationBarVisibleProperty, false);
            SetValue(BasePage.IsHeaderRowVisibleProperty, true);
            SetValue(BasePage.IsGreetingVisibleProperty, true);
            this.SetBinding(BasePage.GreetingsProperty, "Greetings");
            SetValue(BasePage.HeaderMarginProperty, new Thickness(15, 40, 15, 0));
            this.SetBinding(BasePage.HeaderButtonCommandProperty, "NotificationPageCommand");
            this.SetBinding(BasePage.NotificationCountProperty, "NotificationCount");

            var cardStyle = new Style(typeof(Card)) { ApplyToDerivedTypes = true };
            cardStyle.Setters.Add(new Setter { Property = HeightRequestProperty, Value = 167d });
            Resources.Add(cardStyle);

            var pageGrid = new Grid { BackgroundColor = Color.White };

            var mainStack = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 40),
                Padding = (Thickness)FindResource("DefaultStackLayoutPadding"),
                Spacing = 15
            };

            mainStack.Children.Add(CreateHeaderGrid());
            mainStack.Children.Add(CreateTilesGrid());

            pageGrid.Children.Add(mainStack);
            Content = pageGrid;
        }

        /// <summary>
        /// The card and the logo share row 0, column 0, so the logo, added second, is drawn on top
        /// of the card's image.
        /// </summary>
        private Grid CreateHeaderGrid()
        {
            var headerGrid = new Grid();
            var headerRow = new RowDefinition();
            // The same bound value sizes this row and the card's HeightRequest, so the card fills
            // the row exactly.
            headerRow.SetBinding(RowDefinition.HeightProperty, "ActiveAteHomeCardHeight");
            headerGrid.RowDefinitions.Add(headerRow);

            ActiveAteCard = new Card { Margin = new Thickness(0) };
            Grid.SetRow(ActiveAteCard, 0);
            Grid.SetColumn(ActiveAteCard, 0);
            ActiveAteCard.SetValue(Card.TextProperty, "");
            ActiveAteCard.SetValue(Card.TextIsEmptyProperty, true);
            ActiveAteCard.SetValue(Card.ImageProperty, "ActiveAte_515x400px.jpg");
            ActiveAteCard.Icon = "";
            // A bound local value takes precedence over the implicit style's 167, so that height
            // applies only until this binding produces a value.
            ActiveAteCard.SetBinding(HeightRequestProperty, "ActiveAteHomeCardHeight");
            headerGrid.Children.Add(ActiveAteCard);

            var logo = new SvgCachedImage();
            Grid.SetRow(logo, 0);
            Grid.SetColumn(logo, 0);
            // The file name is converted with FFImageLoading's converter, the same conversion XAML
            // would apply to a string attribute.
            logo.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty,
                new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ActivAte_Logo.svg"));
            logo.Margin = new Thickness(20);
            headerGrid.Children.Add(logo);

            return headerGrid;
        }

        /// <summary>
        /// There are two equal star columns and two rows sharing one bound height. Tiles sit at
        /// (0,0), (0,1), (1,0) and (1,1), and Lite Bites uses row 2 across both columns.
        /// </summary>
        private Grid CreateTilesGrid()
        {
            var tilesGrid = new Grid();
            tilesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            tilesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var firstRow = new RowDefinition();
            firstRow.SetBinding(RowDefinition.HeightProperty, "ActiveAteCardGridHeight");
            tilesGrid.RowDefinitions.Add(firstRow);
            var secondRow = new RowDefinition();
            secondRow.SetBinding(RowDefinition.HeightProperty, "ActiveAteCardGridHeight");
            tilesGrid.RowDefinitions.Add(secondRow);

            // Each frame is added before its content so the content renders above it. Opacity
            // falls from 0.6 through 0.5, 0.4 and 0.3 across the tiles.
            MovementProgramsCard = CreateTileFrame(0, 0, 0.6);
            tilesGrid.Children.Add(MovementProgramsCard);
            MovementProgramLabel = CreateTileLabel("Movement Programs");
            tilesGrid.Children.Add(CreateTileContent(0, 0, "OpenMovementProgramsCommand", "MovementPrograms_Card.png", MovementProgramLabel));

            MicrowaveMovesCard = CreateTileFrame(0, 1, 0.5);
            tilesGrid.Children.Add(MicrowaveMovesCard);
            MicrowaveMovesLabel = CreateTileLabel("Microwave Moves");
            tilesGrid.Children.Add(CreateTileContent(0, 1, "OpenMicrowaveMovesCommand", "MicrowaveMoves_Card.png", MicrowaveMovesLabel));

            StretchesCard = CreateTileFrame(1, 0, 0.4);
            tilesGrid.Children.Add(StretchesCard);
            StretcheLabel = CreateTileLabel("Foundation Movements");
            tilesGrid.Children.Add(CreateTileContent(1, 0, "OpenStretchesCommand", "Stretches_Card.png", StretcheLabel));

            FAQsCard = CreateTileFrame(1, 1, 0.3);
            tilesGrid.Children.Add(FAQsCard);
            FAQsLabel = CreateTileLabel("FAQs");
            tilesGrid.Children.Add(CreateTileContent(1, 1, "OpenFAQCommand", "App_icons_FAQ.png", FAQsLabel));

            LiteBitesCard = CreateTileFrame(2, 0, 0.3);
            // This span matches the one set on the Lite Bites grid, so the frame stays behind the
            // whole banner.
            Grid.SetColumnSpan(LiteBitesCard, 2);
            tilesGrid.Children.Add(LiteBitesCard);
            tilesGrid.Children.Add(CreateLiteBitesGrid());

            return tilesGrid;
        }

        /// <summary>
        /// The star widths 0.70 and 0.45 split the banner by about 61% for the text and 39% for the
        /// image (0.70/1.15 and 0.45/1.15).
        /// </summary>
        private Grid CreateLiteBitesGrid()
        {
            var liteBitesGrid = new Grid();
            Grid.SetRow(liteBitesGrid, 2);
            Grid.SetColumn(liteBitesGrid, 0);
            Grid.SetColumnSpan(liteBitesGrid, 2);
            liteBitesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            liteBitesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.70, GridUnitType.Star) });
            liteBitesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.45, GridUnitType.Star) });

            // The tap is attached to the whole nested grid, so both the text and the image open
            // Lite Bites.
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenLiteBitesCommand");
            liteBitesGrid.GestureRecognizers.Add(tap);

            LiteBitesLabel = new Label { Margin = new Thickness(14, 14, 14, 14) };
            Grid.SetRow(LiteBitesLabel, 0);
            Grid.SetColumn(LiteBitesLabel, 0);
            LiteBitesLabel.Style = (Style)FindResource(HeadingStyleKey);
            LiteBitesLabel.FontSize = 17;

            // Explicit newline spans force the line breaks, and each span is styled separately
            // because Span does not take the label's style.
            var formattedText = new FormattedString();
            formattedText.Spans.Add(CreateLiteBitesSpan("Bite sized news"));
            formattedText.Spans.Add(CreateLiteBitesSpan(Environment.NewLine));
            formattedText.Spans.Add(CreateLiteBitesSpan("and advice to help"));
            formattedText.Spans.Add(CreateLiteBitesSpan(Environment.NewLine));
            formattedText.Spans.Add(CreateLiteBitesSpan("you with your goals"));
            formattedText.Spans.Add(CreateLiteBitesSpan(Environment.NewLine));
            formattedText.Spans.Add(CreateLiteBitesSpan("and guide you along"));
            formattedText.Spans.Add(CreateLiteBitesSpan(Environment.NewLine));
            formattedText.Spans.Add(CreateLiteBitesSpan("your health journey."));
            LiteBitesLabel.FormattedText = formattedText;
            liteBitesGrid.Children.Add(LiteBitesLabel);

            var liteBitesImage = new Image
            {
                Source = "App_icons_Lite_Bites_white_bg.png",
                HeightRequest = 150,
                Margin = new Thickness(0)
            };
            Grid.SetRow(liteBitesImage, 0);
            Grid.SetColumn(liteBitesImage, 1);
            liteBitesGrid.Children.Add(liteBitesImage);

            return liteBitesGrid;
        }

        /// <summary>
        /// Sets only appearance and cell position; the caller adds the frame to the grid.
        /// </summary>
        private static Frame CreateTileFrame(int row, int column, double opacity)
        {
            var frame = new Frame
            {
                HasShadow = false,
                BackgroundColor = TileColor,
                Opacity = opacity,
                CornerRadius = 10f
            };
            Grid.SetRow(frame, row);
            Grid.SetColumn(frame, column);
            return frame;
        }

        /// <summary>
        /// The tap covers the padded stack, not only the image or label. The FillAndExpand image
        /// takes the vertical space left above the label.
        /// </summary>
        private static StackLayout CreateTileContent(int row, int column, string commandPath, string imageSource, Label label)
        {
            var content = new StackLayout { Padding = new Thickness(14) };
            Grid.SetRow(content, row);
            Grid.SetColumn(content, column);

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            content.GestureRecognizers.Add(tap);

            content.Children.Add(new Image
            {
                Source = imageSource,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 60
            });
            content.Children.Add(label);
            return content;
        }

        /// <summary>
        /// The local FontSize overrides any font size in the heading style, whatever the
        /// initializer order.
        /// </summary>
        private static Label CreateTileLabel(string text)
        {
            return new Label
            {
                Text = text,
                Style = (Style)FindResource(HeadingStyleKey),
                FontSize = 18
            };
        }

        private static Span CreateLiteBitesSpan(string text)
        {
            return new Span
            {
                Text = text,
                Style = (Style)FindResource(HeadingStyleKey),
                FontSize = 17
            };
        }

        /// <summary>
        /// Being static, this reads only the application-level dictionary and never the page's own
        /// Resources, such as the Card style added above.
        /// </summary>
        private static object FindResource(string key)
        {
            return Application.Current.Resources[key];
        }
    }
}
