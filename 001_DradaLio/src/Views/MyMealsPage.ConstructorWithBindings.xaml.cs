/*
 * Binds the meal page's named controls to view-model members in code. Each binding path comes from
 * nameof on MyMealsPageViewModel, so renaming a member breaks the build instead of leaving a
 * binding that silently finds nothing. No binding sets a source, so all of them resolve against
 * the BindingContext the page receives later. Tap recognizers give command behavior to elements
 * that are not buttons.
 */
using Prism.Navigation;
using Xamarin.Forms.Xaml;
using DradaLio.ViewModels;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyMealsPage : BasePage
    {
        public MyMealsPage() : base(true)
        {
            // This must run first because it creates the x:Name controls that every SetBinding
            // below dereferences. Before it runs, those fields are null.
            InitializeComponent();

            // OpenIsBusy drives both IsBusy and IsVisible, so the indicator is removed from layout
            // whenever it is not busy, not just stopped.
            BusyIndicator.SetBinding(Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator.IsBusyProperty, new Xamarin.Forms.Binding(nameof(MyMealsPageViewModel.OpenIsBusy), Xamarin.Forms.BindingMode.OneWay));
            BusyIndicator.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, $"{nameof(MyMealsPageViewModel.OpenIsBusy)}");

            // A single recognizer sits on the container of the title and the arrow, so a tap on
            // either one runs ToggleDaySelectorCommand.
            var toggleDaySelectorTap = new Xamarin.Forms.TapGestureRecognizer();
            toggleDaySelectorTap.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandProperty, $"{nameof(MyMealsPageViewModel.ToggleDaySelectorCommand)}");
            CurrentDayTitleAndToggleArrow.GestureRecognizers.Add(toggleDaySelectorTap);
            CurrentDayTitle.SetBinding(Xamarin.Forms.Label.TextProperty, $"{nameof(MyMealsPageViewModel.Title)}");
            CurrentDayToggleArrow.SetBinding(Xamarin.Forms.Label.TextProperty, $"{nameof(MyMealsPageViewModel.DaySelectorArrow)}");
            RefreshButton.SetBinding(Xamarin.Forms.Button.CommandProperty, $"{nameof(MyMealsPageViewModel.RefreshMyMealsCommand)}");

            // DaySelectorVisible shows or hides the whole day list, while DaySelectorList supplies
            // its items.
            MyMealsDaySelectorCollectionView.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, $"{nameof(MyMealsPageViewModel.DaySelectorVisible)}");
            MyMealsDaySelectorCollectionView.SetBinding(Xamarin.Forms.CollectionView.ItemsSourceProperty, $"{nameof(MyMealsPageViewModel.DaySelectorList)}");

            ReminderOrderNowButton.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, $"{nameof(MyMealsPageViewModel.ReminderIsVisible)}");
            var orderNowTap = new Xamarin.Forms.TapGestureRecognizer();
            orderNowTap.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandProperty, $"{nameof(MyMealsPageViewModel.OpenOrderNowCommand)}");
            ReminderOrderNowButton.GestureRecognizers.Add(orderNowTap);

            NoDeliveryMessageFrame.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, $"{nameof(MyMealsPageViewModel.NoDeliveryMsgVisible)}");

            RateSelectedBreakfastButton.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, $"{nameof(MyMealsPageViewModel.BreakfastVisible)}");
            RateSelectedBreakfastButton.SetBinding(Xamarin.Forms.Button.CommandProperty, $"{nameof(MyMealsPageViewModel.RateBreakfastCommand)}");
            // The command receives CurrentFoodInfoDay as its parameter, so rating applies to
            // whichever day is currently shown.
            RateSelectedBreakfastButton.SetBinding(Xamarin.Forms.Button.CommandParameterProperty, $"{nameof(MyMealsPageViewModel.CurrentFoodInfoDay)}");
            RateSelectedBreakfastButton.SetBinding(Xamarin.Forms.Button.TextProperty, $"{nameof(MyMealsPageViewModel.BreakfastRateButtonText)}");

            // The frame and the rate button share BreakfastVisible, so they appear and disappear
            // together.
            BreakfastDisplayFrame.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, $"{nameof(MyMealsPageViewModel.BreakfastVisible)}");
            BreakfastFrameImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, $"{nameof(MyMealsPageViewModel.BreakfastLinkImg)}");
            BreakfastFrameImage.SetBinding(FFImageLoading.Forms.CachedImage.LoadingPlaceholderProperty, $"{nameof(MyMealsPageViewModel.PlaceHolderMealImg)}");
            // The same placeholder serves for both loading and error, so a failed download looks
            // like an image still loading.
            BreakfastFrameImage.SetBinding(FFImageLoading.Forms.CachedImage.ErrorPlaceholderProperty, $"{nameof(MyMealsPageViewModel.PlaceHolderMealImg)}");

            // For lunch, only the rate button's visibility is bound here, through LunchVisible.
            RateSelectedLunchButton.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, $"{nameof(MyMealsPageViewModel.LunchVisible)}");
        }
    }
}
