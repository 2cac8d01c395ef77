// Stand-in for Prism.Services (page dialogs, device service) and Prism.Services.Dialogs (dialogs shown over the
// current page, as Prism lays them out).
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Behaviors")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Services.Dialogs.Xaml")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism")]

namespace Prism.Services
{
    /// <summary>
    /// Empty in this stub, unlike Prism's IDeviceService, which exposes platform and idiom details
    /// along with main-thread and timer helpers.
    /// </summary>
    public interface IDeviceService
    {
    }

    public class DeviceService : IDeviceService
    {
    }

    public interface IActionSheetButton
    {
        string Text { get; }

        bool IsCancel { get; }

        bool IsDestroy { get; }

        Action Action { get; }
    }

    public class ActionSheetButton : IActionSheetButton
    {
        public string Text { get; private set; }

        public bool IsCancel { get; private set; }

        public bool IsDestroy { get; private set; }

        public Action Action { get; private set; }

        public static IActionSheetButton CreateButton(string text, Action action) => new ActionSheetButton { Text = text, Action = action };

        public static IActionSheetButton CreateCancelButton(string text, Action action = null) => new ActionSheetButton { Text = text, Action = action, IsCancel = true };

        public static IActionSheetButton CreateDestroyButton(string text, Action action = null) => new ActionSheetButton { Text = text, Action = action, IsDestroy = true };
    }

    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);

        Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons);
    }

    /// <summary>
    /// Shows alerts and action sheets through the visible page, which hands them to the platform.
    /// </summary>
    public class PageDialogService : IPageDialogService
    {
        private static Page Page => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.Current.MainPage;

        public Task DisplayAlertAsync(string title, string message, string cancelButton) => Page.DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) => Page.DisplayAlert(title, message, acceptButton, cancelButton);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons) => Page.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);

        public async Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons)
        {
            var cancel = buttons.FirstOrDefault(b => b.IsCancel);
            var destroy = buttons.FirstOrDefault(b => b.IsDestroy);
            var others = buttons.Where(b => !b.IsCancel && !b.IsDestroy).Select(b => b.Text).ToArray();
            var chosen = await DisplayActionSheetAsync(title, cancel?.Text, destroy?.Text, others);
            buttons.FirstOrDefault(b => b.Text == chosen)?.Action?.Invoke();
        }
    }
}

namespace Prism.Services.Dialogs
{
    public interface IDialogResult
    {
        IDialogParameters Parameters { get; }

        Exception Exception { get; }
    }

    public class DialogResult : IDialogResult
    {
        public IDialogParameters Parameters { get; set; }

        public Exception Exception { get; set; }
    }

    public interface IDialogAware
    {
        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);

        event Action<IDialogParameters> RequestClose;
    }

    public interface IDialogService
    {
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    /// <summary>
    /// Lays the dialog's view over the visible page's content, behind an optional mask, until the view model asks to close.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly IContainerProvider _container;

        public DialogService(IContainerProvider container)
        {
            _container = container;
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            // Prism.Plugin.Popups shows dialogs on a layer above the pages: one asked for while a navigation is
            // under way opens over the page that navigation lands on.
            if (PageUtilities.Navigating > 0)
            {
                Device.BeginInvokeOnMainThread(() => ShowDialog(name, parameters, callback));
                return;
            }

            parameters = parameters ?? new DialogParameters();
            try
            {
                var container = (ContainerExtension)_container;
                var registration = container.Dialogs[name];
                var (view, viewModel) = container.CreateViewWithViewModel<View>(registration.View, registration.ViewModel);
                var aware = (IDialogAware)viewModel;
                view.BindingContext = aware;
                var page = (ContentPage)PageUtilities.VisiblePage();
                var content = page.Content;
                // The mask is always added, and UseMask, LayoutBounds and the relative width and
                // height requests are never read, so the view fills a Grid laid over the page;
                // Prism honors those hints. BackgroundColor is set here as a local value, so it
                // overrides any background color that MaskStyle sets.
                var mask = new BoxView { Style = Xaml.DialogLayout.GetMaskStyle(view), BackgroundColor = Color.FromRgba(0, 0, 0, 0.5) };
                var overlay = new Grid { Children = { content, mask, view } };
                Action<IDialogParameters> close = null;
                close = result =>
                {
                    if (!aware.CanCloseDialog())
                    {
                        return;
                    }

                    aware.RequestClose -= close;
                    overlay.Children.Remove(content);
                    page.Content = content;
                    aware.OnDialogClosed();
                    callback?.Invoke(new DialogResult { Parameters = result ?? new DialogParameters() });
                };
                if (Xaml.DialogLayout.GetCloseOnBackgroundTapped(view) == true)
                {
                    mask.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => close(null)) });
                }

                aware.RequestClose += close;
                page.Content = overlay;
                aware.OnDialogOpened(parameters);
            }
            catch (Exception ex)
            {
                callback?.Invoke(new DialogResult { Exception = ex, Parameters = parameters });
            }
        }
    }
}

namespace Prism.Services.Dialogs.Xaml
{
    /// <summary>
    /// The layout hints a dialog's root view sets in XAML.
    /// </summary>
    public static class DialogLayout
    {
        public static readonly BindableProperty RelativeWidthRequestProperty = BindableProperty.CreateAttached("RelativeWidthRequest", typeof(double?), typeof(DialogLayout), null);
        public static readonly BindableProperty RelativeHeightRequestProperty = BindableProperty.CreateAttached("RelativeHeightRequest", typeof(double?), typeof(DialogLayout), null);
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(DialogLayout), default(Rectangle));
        public static readonly BindableProperty UseMaskProperty = BindableProperty.CreateAttached("UseMask", typeof(bool?), typeof(DialogLayout), null);
        public static readonly BindableProperty MaskStyleProperty = BindableProperty.CreateAttached("MaskStyle", typeof(Style), typeof(DialogLayout), null);
        public static readonly BindableProperty CloseOnBackgroundTappedProperty = BindableProperty.CreateAttached("CloseOnBackgroundTapped", typeof(bool?), typeof(DialogLayout), null);

        public static double? GetRelativeWidthRequest(BindableObject view) => (double?)view.GetValue(RelativeWidthRequestProperty);

        public static void SetRelativeWidthRequest(BindableObject view, double? value) => view.SetValue(RelativeWidthRequestProperty, value);

        public static double? GetRelativeHeightRequest(BindableObject view) => (double?)view.GetValue(RelativeHeightRequestProperty);

        public static void SetRelativeHeightRequest(BindableObject view, double? value) => view.SetValue(RelativeHeightRequestProperty, value);

        public static Rectangle GetLayoutBounds(BindableObject view) => (Rectangle)view.GetValue(LayoutBoundsProperty);

        public static void SetLayoutBounds(BindableObject view, Rectangle value) => view.SetValue(LayoutBoundsProperty, value);

        public static bool? GetUseMask(BindableObject view) => (bool?)view.GetValue(UseMaskProperty);

        public static void SetUseMask(BindableObject view, bool? value) => view.SetValue(UseMaskProperty, value);

        public static Style GetMaskStyle(BindableObject view) => (Style)view.GetValue(MaskStyleProperty);

        public static void SetMaskStyle(BindableObject view, Style value) => view.SetValue(MaskStyleProperty, value);

        public static bool? GetCloseOnBackgroundTapped(BindableObject view) => (bool?)view.GetValue(CloseOnBackgroundTappedProperty);

        public static void SetCloseOnBackgroundTapped(BindableObject view, bool? value) => view.SetValue(CloseOnBackgroundTappedProperty, value);
    }
}

namespace Prism.Behaviors
{
    using System.Reflection;
    using System.Windows.Input;

    /// <summary>
    /// Runs a command when the named event of the view it is attached to fires.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        private View _view;
        private EventInfo _event;
        private Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _view = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
            _event = bindable.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"No event named {EventName} on {bindable.GetType().Name}.");
            var method = typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            _handler = method.CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            _event?.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            _view = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _view.BindingContext;
        }

        private void OnEvent(object sender, object eventArgs)
        {
            // The command gets CommandParameter, or else the raw event args. Prism's behavior also
            // offers EventArgsParameterPath and EventArgsConverter to shape the args, which this
            // stub lacks.
            var parameter = CommandParameter ?? eventArgs;
            if (Command != null && Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
        }
    }
}
