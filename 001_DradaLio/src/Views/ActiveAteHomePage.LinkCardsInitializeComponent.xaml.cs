/*
 * Builds the page in code: a greeting and tappable notification count, then five tappable link
 * cards in a height-bound Card, inside a scroll view.
 */
using DradaLio.Controls;
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveAteHomePage : BasePage
    {
        private void InitializeComponent()
        {
            ActiveAteHomePageView = this;

            var greetingsLabel = new Label();
            greetingsLabel.SetBinding(Label.TextProperty, nameof(ActiveAteHomePageViewModel.Greetings));

            var notificationView = new Grid();
            var notificationTap = new TapGestureRecognizer();
            notificationTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ActiveAteHomePageViewModel.NotificationPageCommand));
            notificationView.GestureRecognizers.Add(notificationTap);

            var notificationCountLabel = new Label();
            notificationCountLabel.SetBinding(Label.TextProperty, nameof(ActiveAteHomePageViewModel.NotificationCount), BindingMode.TwoWay);
            notificationView.Children.Add(notificationCountLabel);

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { greetingsLabel, notificationView }
            };

            MovementProgramLabel = new Label();
            MovementProgramsCard = CreateLinkCard(MovementProgramLabel, nameof(ActiveAteHomePageViewModel.OpenMovementProgramsCommand));

            MicrowaveMovesLabel = new Label();
            MicrowaveMovesCard = CreateLinkCard(MicrowaveMovesLabel, nameof(ActiveAteHomePageViewModel.OpenMicrowaveMovesCommand));

            StretcheLabel = new Label();
            StretchesCard = CreateLinkCard(StretcheLabel, nameof(ActiveAteHomePageViewModel.OpenStretchesCommand));

            FAQsLabel = new Label();
            FAQsCard = CreateLinkCard(FAQsLabel, nameof(ActiveAteHomePageViewModel.OpenFAQCommand));

            LiteBitesLabel = new Label();
            LiteBitesCard = CreateLinkCard(LiteBitesLabel, nameof(ActiveAteHomePageViewModel.OpenLiteBitesCommand));

            var cardsLayout = new StackLayout
            {
                Children = { MovementProgramsCard, MicrowaveMovesCard, StretchesCard, FAQsCard, LiteBitesCard }
            };
            cardsLayout.SetBinding(VisualElement.HeightRequestProperty, nameof(ActiveAteHomePageViewModel.ActiveAteHomeCardHeight), BindingMode.TwoWay);

            ActiveAteCard = new Card { Content = cardsLayout };
            ActiveAteCard.SetBinding(VisualElement.HeightRequestProperty, nameof(ActiveAteHomePageViewModel.ActiveAteHomeCardHeight), BindingMode.TwoWay);

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = { header, ActiveAteCard }
                }
            };
        }

        private static Frame CreateLinkCard(Label label, string commandPath)
        {
            var card = new Frame { Content = label };
            var tap = new TapGestureRecognizer();
            // The command path is resolved against the BindingContext the frame inherits from the
            // page.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            card.GestureRecognizers.Add(tap);
            return card;
        }
    }
}
