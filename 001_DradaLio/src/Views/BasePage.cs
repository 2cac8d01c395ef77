/*
 * Gives every page a control template built in code: a title bar with a back button and title
 * label, a header row with a greeting and one header button, and a ContentPresenter where the
 * derived page's own Content appears. Each part binds through the templated parent to the bindable
 * properties declared here, so a page or its view model drives this chrome by setting those
 * properties. The header button's text is derived, not set: a change to HeaderButtonImage or
 * NotificationCount recomputes HeaderButtonText. IsNavigationBarVisible is also forwarded to
 * NavigationPage, which shows or hides the platform navigation bar.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace DradaLio.Views
{
    /// <summary>
    /// Base of every page: an optional title bar with a back button, a header row with the
    /// greeting and the header button (the notifications bell with its count, or "close"), and
    /// the page's own content under them.
    /// </summary>
    public class BasePage : ContentPage
    {
        public static readonly BindableProperty IsTitleBarVisibleProperty = BindableProperty.Create(nameof(IsTitleBarVisible), typeof(bool), typeof(BasePage), true);
        /// <summary>
        /// Xamarin.Forms calls propertyChanged only when the value changes, so the default true is
        /// never pushed to NavigationPage. Setting false hides the platform bar, and setting true
        /// again restores it.
        /// </summary>
        public static readonly BindableProperty IsNavigationBarVisibleProperty = BindableProperty.Create(nameof(IsNavigationBarVisible), typeof(bool), typeof(BasePage), true, propertyChanged: (b, o, n) => NavigationPage.SetHasNavigationBar(b, (bool)n));
        /// <summary>
        /// By default the title bar is shown, while the header row and the greeting are hidden, so
        /// a page must opt in to the header row.
        /// </summary>
        public static readonly BindableProperty IsHeaderRowVisibleProperty = BindableProperty.Create(nameof(IsHeaderRowVisible), typeof(bool), typeof(BasePage), false);
        public static readonly BindableProperty IsGreetingVisibleProperty = BindableProperty.Create(nameof(IsGreetingVisible), typeof(bool), typeof(BasePage), false);
        public static readonly BindableProperty GreetingsProperty = BindableProperty.Create(nameof(Greetings), typeof(string), typeof(BasePage));
        public static readonly BindableProperty HeaderMarginProperty = BindableProperty.Create(nameof(HeaderMargin), typeof(Thickness), typeof(BasePage), new Thickness(15, 10, 15, 0));
        public static readonly BindableProperty HeaderButtonCommandProperty = BindableProperty.Create(nameof(HeaderButtonCommand), typeof(ICommand), typeof(BasePage));
        /// <summary>
        /// HeaderButtonImage and NotificationCount share OnHeaderButtonChanged, so a change to
        /// either one rewrites the button text.
        /// </summary>
        public static readonly BindableProperty HeaderButtonImageProperty = BindableProperty.Create(nameof(HeaderButtonImage), typeof(string), typeof(BasePage), "bell", propertyChanged: OnHeaderButtonChanged);
        public static readonly BindableProperty NotificationCountProperty = BindableProperty.Create(nameof(NotificationCount), typeof(int), typeof(BasePage), 0, propertyChanged: OnHeaderButtonChanged);
        public static readonly BindableProperty GoBackCommandProperty = BindableProperty.Create(nameof(GoBackCommand), typeof(ICommand), typeof(BasePage));
        /// <summary>
        /// The default text already matches the default count of 0. Because the callback runs only
        /// on a change, it is this default that shows until a page changes the image or the count.
        /// </summary>
        public static readonly BindableProperty HeaderButtonTextProperty = BindableProperty.Create(nameof(HeaderButtonText), typeof(string), typeof(BasePage), "Notifications (0)");

        public BasePage()
        {
            // The view model's title is the page's, unless the page sets its own.
            SetBinding(TitleProperty, new Binding("Title"));
            // ControlTemplate takes a factory here, so CreateTemplate builds fresh views for each
            // page that uses the template instead of sharing one set.
            ControlTemplate = new ControlTemplate(CreateTemplate);
        }

        public bool IsTitleBarVisible
        {
            get => (bool)GetValue(IsTitleBarVisibleProperty);
            set => SetValue(IsTitleBarVisibleProperty, value);
        }

        public bool IsNavigationBarVisible
        {
            get => (bool)GetValue(IsNavigationBarVisibleProperty);
            set => SetValue(IsNavigationBarVisibleProperty, value);
        }

        public bool IsHeaderRowVisible
        {
            get => (bool)GetValue(IsHeaderRowVisibleProperty);
            set => SetValue(IsHeaderRowVisibleProperty, value);
        }

        public bool IsGreetingVisible
        {
            get => (bool)GetValue(IsGreetingVisibleProperty);
            set => SetValue(IsGreetingVisibleProperty, value);
        }

        public string Greetings
        {
            get => (string)GetValue(GreetingsProperty);
            set => SetValue(GreetingsProperty, value);
        }

        public Thickness HeaderMargin
        {
            get => (Thickness)GetValue(HeaderMarginProperty);
            set => SetValue(HeaderMarginProperty, value);
        }

        public ICommand HeaderButtonCommand
        {
            get => (ICommand)GetValue(HeaderButtonCommandProperty);
            set => SetValue(HeaderButtonCommandProperty, value);
        }

        public string HeaderButtonImage
        {
            get => (string)GetValue(HeaderButtonImageProperty);
            set => SetValue(HeaderButtonImageProperty, value);
        }

        public int NotificationCount
        {
            get => (int)GetValue(NotificationCountProperty);
            set => SetValue(NotificationCountProperty, value);
        }

        public ICommand GoBackCommand
        {
            get => (ICommand)GetValue(GoBackCommandProperty);
            set => SetValue(GoBackCommandProperty, value);
        }

        /// <summary>
        /// What the header button shows: "Close", or the bell with the unread count.
        /// </summary>
        public string HeaderButtonText => (string)GetValue(HeaderButtonTextProperty);

        private static void OnHeaderButtonChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var page = (BasePage)bindable;
            // The image name is compared exactly and with case: "close" gives "Close", and any
            // other value, null included, gives the count text. For example, "bell" with a count
            // of 5 gives "Notifications (5)".
            page.SetValue(HeaderButtonTextProperty, page.HeaderButtonImage == "close" ? "Close" : $"Notifications ({page.NotificationCount})");
        }

        private static View CreateTemplate()
        {
            var back = new Button { AutomationId = "BackButton", Text = "Back" };
            back.SetBinding(Button.CommandProperty, TemplateBinding(nameof(GoBackCommand)));
            // The back button is visible only while a GoBackCommand is bound. The converter turns
            // the command into the bool that IsVisible needs.
            back.SetBinding(IsVisibleProperty, TemplateBinding(nameof(GoBackCommand), new IsNotNullConverter()));
            var title = new Label { AutomationId = "TitleLabel" };
            title.SetBinding(Label.TextProperty, TemplateBinding(nameof(Title)));
            var titleBar = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { back, title } };
            // Hiding the title bar also hides the back button, whatever GoBackCommand holds.
            titleBar.SetBinding(IsVisibleProperty, TemplateBinding(nameof(IsTitleBarVisible)));

            var greeting = new Label { AutomationId = "GreetingLabel", HorizontalOptions = LayoutOptions.StartAndExpand };
            greeting.SetBinding(Label.TextProperty, TemplateBinding(nameof(Greetings)));
            greeting.SetBinding(IsVisibleProperty, TemplateBinding(nameof(IsGreetingVisible)));
            var headerButton = new Button { AutomationId = "HeaderButton", HorizontalOptions = LayoutOptions.End };
            headerButton.SetBinding(Button.TextProperty, TemplateBinding(nameof(HeaderButtonText)));
            headerButton.SetBinding(Button.CommandProperty, TemplateBinding(nameof(HeaderButtonCommand)));
            var headerRow = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { greeting, headerButton } };
            headerRow.SetBinding(View.MarginProperty, TemplateBinding(nameof(HeaderMargin)));
            headerRow.SetBinding(IsVisibleProperty, TemplateBinding(nameof(IsHeaderRowVisible)));

            // With Spacing 0, the title bar, the header row and the page content are stacked with
            // no gaps. A hidden row takes no space in a StackLayout, so the page content moves up.
            return new StackLayout { Spacing = 0, Children = { titleBar, headerRow, new ContentPresenter() } };
        }

        private static Binding TemplateBinding(string path, IValueConverter converter = null)
        {
            // TemplatedParent resolves to the BasePage the template is applied to. These bindings
            // therefore read the page's own bindable properties, not its BindingContext.
            return new Binding(path, converter: converter, source: RelativeBindingSource.TemplatedParent);
        }

        private class IsNotNullConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => value != null;

            /// <summary>
            /// The converter works one way only: a two-way binding that tries to convert back
            /// throws NotSupportedException.
            /// </summary>
            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new System.NotSupportedException();
        }
    }
}
