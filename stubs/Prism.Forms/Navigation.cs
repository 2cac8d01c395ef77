// Stand-in for Prism.Navigation: URI navigation over the real Xamarin.Forms pages (absolute "/X", "NavigationPage/X",
// relative "../X", modal pushes, back, back to root, tabs) with Prism's lifecycle calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    public class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }

    public interface INavigationService
    {
        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);

        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters);

        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated);
    }

    public static class INavigationServiceExtensions
    {
        public static Task<INavigationResult> NavigateAsync(this INavigationService navigationService, string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            return navigationService.NavigateAsync(name, parameters, useModalNavigation, animated);
        }

        public static Task<INavigationResult> GoBackToRootAsync(this INavigationService navigationService, INavigationParameters parameters = null)
        {
            return navigationService.GoBackToRootAsync(parameters);
        }

        /// <summary>
        /// The names of the pages from the main page down to this service's page, e.g. "/MainPage/NavigationPage/HomePage".
        /// </summary>
        public static string GetNavigationUriPath(this INavigationService navigationService)
        {
            var names = new List<string>();
            for (Element element = ((PageNavigationService)navigationService).CurrentPage; element != null; element = element.Parent)
            {
                if (element is Page page)
                {
                    names.Insert(0, page.GetType().Name);
                }
            }

            return "/" + string.Join("/", names);
        }
    }

    internal class PageNavigationService : INavigationService
    {
        private readonly ContainerExtension _container;
        private readonly PageScope _scope;

        public PageNavigationService(ContainerExtension container, PageScope scope)
        {
            _container = container;
            _scope = scope;
        }

        private static Application App => Application.Current;

        /// <summary>
        /// The page this service belongs to, or the visible page for the application's own service.
        /// </summary>
        public Page CurrentPage => _scope.Page ?? PageUtilities.VisiblePage();

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            return Run(parameters, NavigationMode.Back, async navigationParameters =>
            {
                var page = CurrentPage;
                if (page.Parent is NavigationPage navigationPage && navigationPage.Navigation.NavigationStack.Count > 1 && navigationPage.CurrentPage == page)
                {
                    PageUtilities.OnNavigatedFrom(page, navigationParameters);
                    await navigationPage.PopAsync(false);
                    PageUtilities.OnNavigatedTo(navigationPage.CurrentPage, navigationParameters);
                    PageUtilities.Destroy(page);
                    return;
                }

                var modal = ModalRootOf(page) ?? throw new InvalidOperationException("There is no page to go back to.");
                PageUtilities.OnNavigatedFrom(page, navigationParameters);
                await App.MainPage.Navigation.PopModalAsync(false);
                PageUtilities.OnNavigatedTo(PageUtilities.VisiblePage(), navigationParameters);
                PageUtilities.Destroy(modal);
            });
        }

        public Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters)
        {
            return Run(parameters, NavigationMode.Back, async navigationParameters =>
            {
                var page = CurrentPage;
                var stack = page.Navigation.NavigationStack.ToList();
                if (stack.Count < 2)
                {
                    return;
                }

                var top = stack.Last();
                PageUtilities.OnNavigatedFrom(top, navigationParameters);
                await page.Navigation.PopToRootAsync(false);
                PageUtilities.OnNavigatedTo(stack[0], navigationParameters);
                foreach (var removed in stack.Skip(1).Reverse())
                {
                    PageUtilities.Destroy(removed);
                }
            });
        }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null, null, true);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null, true);

        /// <summary>
        /// The animated argument is never read, and every push and pop in this service runs
        /// unanimated, whereas Prism passes the flag on to Xamarin.Forms.
        /// </summary>
        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            return Run(parameters, NavigationMode.New, async navigationParameters =>
            {
                // Segments are taken as bare page names. Prism splits a query string such as
                // "?id=1" off each segment into the parameters, but here it stays part of the
                // name, so no registered page matches.
                var segments = name.Split('/').ToList();
                if (name.StartsWith("/"))
                {
                    await NavigateAbsoluteAsync(segments.Where(s => s.Length > 0).ToList(), navigationParameters);
                    return;
                }

                var page = CurrentPage;
                var pops = segments.TakeWhile(s => s == "..").Count();
                segments = segments.Skip(pops).Where(s => s.Length > 0).ToList();
                if (segments.Count == 0)
                {
                    for (var i = 0; i < pops; i++)
                    {
                        await GoBackAsync(navigationParameters);
                    }

                    return;
                }

                var newPage = CreatePage(segments);
                if (page == null)
                {
                    App.MainPage = newPage;
                    PageUtilities.OnNavigatedToChain(newPage, navigationParameters);
                    return;
                }

                if (pops > 0 && page.Parent is NavigationPage navigationPage)
                {
                    var stack = navigationPage.Navigation.NavigationStack.ToList();
                    var removed = stack.Skip(Math.Max(1, stack.Count - pops)).ToList();
                    PageUtilities.OnNavigatedFrom(page, navigationParameters);
                    foreach (var below in removed.Where(p => p != page))
                    {
                        navigationPage.Navigation.RemovePage(below);
                    }

                    await navigationPage.PushAsync(newPage, false);
                    navigationPage.Navigation.RemovePage(page);
                    PageUtilities.OnNavigatedToChain(newPage, navigationParameters);
                    removed.ForEach(PageUtilities.Destroy);
                    return;
                }

                if (pops > 0)
                {
                    var modal = ModalRootOf(page) ?? throw new InvalidOperationException("There is no page to go back from.");
                    PageUtilities.OnNavigatedFrom(page, navigationParameters);
                    await App.MainPage.Navigation.PopModalAsync(false);
                    PageUtilities.Destroy(modal);
                    page = PageUtilities.VisiblePage();
                }
                else
                {
                    PageUtilities.OnNavigatedFrom(page, navigationParameters);
                }

                var container = page as NavigationPage ?? page.Parent as NavigationPage;
                if (useModalNavigation != true && container != null)
                {
                    await container.PushAsync(newPage, false);
                }
                else
                {
                    await App.MainPage.Navigation.PushModalAsync(newPage, false);
                }

                PageUtilities.OnNavigatedToChain(newPage, navigationParameters);
            });
        }

        public async Task<INavigationResult> SelectTabAsync(string name, INavigationParameters parameters)
        {
            return await Run(parameters, NavigationMode.New, navigationParameters =>
            {
                Element element = CurrentPage;
                while (element != null && !(element is TabbedPage))
                {
                    element = element.Parent;
                }

                var tabbedPage = (element as TabbedPage) ?? App.MainPage as TabbedPage ?? throw new InvalidOperationException("No TabbedPage found.");
                var tab = tabbedPage.Children.First(child => child.GetType().Name == name || (child as NavigationPage)?.RootPage.GetType().Name == name);
                var from = PageUtilities.Leaf(tabbedPage.CurrentPage);
                tabbedPage.CurrentPage = tab;
                PageUtilities.OnNavigatedFrom(from, navigationParameters);
                PageUtilities.OnNavigatedTo(PageUtilities.Leaf(tab), navigationParameters);
                return Task.CompletedTask;
            });
        }

        private async Task NavigateAbsoluteAsync(List<string> segments, NavigationParameters parameters)
        {
            var newRoot = CreatePage(segments);
            var oldPages = new List<Page>(App.MainPage?.Navigation.ModalStack ?? Enumerable.Empty<Page>());
            if (App.MainPage != null)
            {
                oldPages.Insert(0, App.MainPage);
                PageUtilities.OnNavigatedFrom(PageUtilities.VisiblePage(), parameters);
                while (App.MainPage.Navigation.ModalStack.Count > 0)
                {
                    await App.MainPage.Navigation.PopModalAsync(false);
                }
            }

            App.MainPage = newRoot;
            PageUtilities.OnNavigatedToChain(newRoot, parameters);
            oldPages.ForEach(PageUtilities.Destroy);
        }

        /// <summary>
        /// Builds the page for one segment, or a NavigationPage holding the page of the next segment.
        /// </summary>
        private Page CreatePage(List<string> segments)
        {
            if (segments.Count == 0)
            {
                throw new ArgumentException("No page name given.");
            }

            var navigationPageType = _container.Pages.TryGetValue(segments[0], out var registered) ? registered.View : segments[0] == nameof(NavigationPage) ? typeof(NavigationPage) : null;
            if (segments.Count > 1 && navigationPageType != null && typeof(NavigationPage).IsAssignableFrom(navigationPageType))
            {
                var navigationPage = (NavigationPage)Activator.CreateInstance(navigationPageType);
                var root = CreatePage(segments.Skip(1).ToList());
                navigationPage.PushAsync(root, false);
                PageUtilities.Prepare(navigationPage, _container);
                return navigationPage;
            }

            if (segments.Count > 1)
            {
                throw new NotSupportedException("Deep links beyond NavigationPage/X are not used by the app.");
            }

            if (!_container.Pages.TryGetValue(segments[0], out var registration))
            {
                throw new KeyNotFoundException($"No page is registered for navigation under the name '{segments[0]}'.");
            }

            var (page, viewModel) = _container.CreateViewWithViewModel<Page>(registration.View, registration.ViewModel);
            if (viewModel != null)
            {
                page.BindingContext = viewModel;
            }

            PageUtilities.Prepare(page, _container);
            return page;
        }

        private static Page ModalRootOf(Page page)
        {
            return App.MainPage.Navigation.ModalStack.LastOrDefault(modal => modal == page || PageUtilities.Contains(modal, page));
        }

        private static async Task<INavigationResult> Run(INavigationParameters parameters, NavigationMode mode, Func<NavigationParameters, Task> action)
        {
            var navigationParameters = parameters as NavigationParameters ?? new NavigationParameters();
            if (parameters != null && parameters != navigationParameters)
            {
                foreach (var entry in parameters)
                {
                    navigationParameters.Add(entry.Key, entry.Value);
                }
            }

            navigationParameters.Mode = mode;
            PageUtilities.Navigating++;
            try
            {
                // No IConfirmNavigation or IConfirmNavigationAsync check runs before the action,
                // so a page cannot cancel leaving. IInitialize is also not called on new pages, as
                // Prism calls it.
                await action(navigationParameters);
                PageUtilities.UpdateActiveStates();
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                // Prism reports failures in the result only; the stand-in also prints them.
                Console.Error.WriteLine($"Navigation failed: {ex}");
                return new NavigationResult { Exception = ex };
            }
            finally
            {
                PageUtilities.Navigating--;
            }
        }
    }

    /// <summary>
    /// The lifecycle calls Prism makes on pages and their view models.
    /// </summary>
    internal static class PageUtilities
    {
        private static readonly List<WeakReference<Page>> _pages = new List<WeakReference<Page>>();

        /// <summary>How many navigations of the service are running; pops outside them came from the system's back.</summary>
        public static int Navigating { get; set; }

        /// <summary>
        /// Prism's system go-back behaviour: a page that the platform popped (the back button) gets the same
        /// calls as a GoBackAsync.
        /// </summary>
        public static void OnSystemPopped(Page popped)
        {
            if (Navigating > 0)
            {
                return;
            }

            var parameters = new NavigationParameters { Mode = NavigationMode.Back };
            OnNavigatedFrom(popped, parameters);
            OnNavigatedTo(VisiblePage(), parameters);
            Destroy(popped);
            UpdateActiveStates();
        }

        /// <summary>
        /// Wires the page's lifecycle and gives every child page created by its XAML (tabs, navigation roots)
        /// its view model by Prism's convention.
        /// </summary>
        public static void Prepare(Page page, ContainerExtension container)
        {
            if (page is NavigationPage navigationPage)
            {
                navigationPage.Pushed += (s, e) => Prepare(e.Page, container);
                navigationPage.Popped += (s, e) => OnSystemPopped(e.Page);
                navigationPage.Navigation.NavigationStack.ToList().ForEach(child => Prepare(child, container));
                return;
            }

            if (page is TabbedPage tabbedPage)
            {
                foreach (var child in tabbedPage.Children)
                {
                    var root = (child as NavigationPage)?.RootPage ?? child;
                    var viewModelType = ContainerExtension.ConventionViewModel(root.GetType());
                    if (viewModelType != null && !viewModelType.IsInstanceOfType(root.BindingContext))
                    {
                        root.BindingContext = container.CreateViewModelFor(root);
                    }

                    Prepare(child, container);
                }

                tabbedPage.CurrentPageChanged += (s, e) => UpdateActiveStates();
            }

            lock (_pages)
            {
                if (_pages.Any(r => r.TryGetTarget(out var known) && known == page))
                {
                    return;
                }

                _pages.Add(new WeakReference<Page>(page));
            }

            page.Appearing += (s, e) => ForPageAndViewModel<IPageLifecycleAware>(page, aware => aware.OnAppearing());
            page.Disappearing += (s, e) => ForPageAndViewModel<IPageLifecycleAware>(page, aware => aware.OnDisappearing());
        }

        public static Page Leaf(Page page)
        {
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigationPage when navigationPage.CurrentPage != null:
                        page = navigationPage.CurrentPage;
                        break;
                    case TabbedPage tabbedPage when tabbedPage.CurrentPage != null:
                        page = tabbedPage.CurrentPage;
                        break;
                    default:
                        return page;
                }
            }
        }

        /// <summary>
        /// The page the user sees: the top modal page, else the main page, down to its current child.
        /// </summary>
        public static Page VisiblePage()
        {
            var main = Application.Current.MainPage;
            return main == null ? null : Leaf(main.Navigation.ModalStack.LastOrDefault() ?? main);
        }

        public static bool Contains(Page container, Page page)
        {
            for (Element element = page; element != null; element = element.Parent)
            {
                if (element == container)
                {
                    return true;
                }
            }

            return false;
        }

        public static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            ForPageAndViewModel<INavigationAware>(page, aware => aware.OnNavigatedFrom(parameters));
        }

        public static void OnNavigatedTo(Page page, INavigationParameters parameters)
        {
            ForPageAndViewModel<INavigationAware>(page, aware => aware.OnNavigatedTo(parameters));
        }

        /// <summary>
        /// Calls OnNavigatedTo on a new page and on the pages it holds, outermost first.
        /// </summary>
        public static void OnNavigatedToChain(Page page, INavigationParameters parameters)
        {
            OnNavigatedTo(page, parameters);
            if (page is NavigationPage || page is TabbedPage)
            {
                var child = page is NavigationPage navigationPage ? navigationPage.CurrentPage : ((TabbedPage)page).CurrentPage;
                if (child != null)
                {
                    OnNavigatedToChain(child, parameters);
                }
            }
        }

        /// <summary>
        /// After the Destroy calls, Prism clears the page's behaviours and sets its BindingContext
        /// to null; here the page and its view model stay attached.
        /// </summary>
        public static void Destroy(Page page)
        {
            var children = page is NavigationPage navigationPage ? navigationPage.Navigation.NavigationStack.ToList()
                : page is TabbedPage tabbedPage ? tabbedPage.Children.ToList()
                : new List<Page>();
            children.Reverse();
            children.ForEach(Destroy);
            ForPageAndViewModel<IDestructible>(page, destructible => destructible.Destroy());
            lock (_pages)
            {
                _pages.RemoveAll(r => !r.TryGetTarget(out var known) || known == page);
            }
        }

        /// <summary>
        /// Prism's active-aware behaviours: the selected tab and the current page of each navigation page on the
        /// path to the visible pages are active; every other known page is not.
        /// </summary>
        public static void UpdateActiveStates()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
            {
                return;
            }

            var active = new HashSet<Page>();
            foreach (var root in new[] { main }.Concat(main.Navigation.ModalStack))
            {
                for (var page = root; page != null; page = (page as NavigationPage)?.CurrentPage ?? (page as TabbedPage)?.CurrentPage)
                {
                    active.Add(page);
                }
            }

            List<Page> known;
            lock (_pages)
            {
                known = _pages.Select(r => r.TryGetTarget(out var p) ? p : null).Where(p => p != null).ToList();
            }

            foreach (var page in known)
            {
                var isActive = active.Contains(page);
                ForPageAndViewModel<IActiveAware>(page, aware =>
                {
                    if (aware.IsActive != isActive)
                    {
                        aware.IsActive = isActive;
                    }
                });
            }
        }

        private static void ForPageAndViewModel<T>(Page page, Action<T> action) where T : class
        {
            if (page is T pageAware)
            {
                action(pageAware);
            }

            if (page?.BindingContext is T viewModelAware && !ReferenceEquals(viewModelAware, page))
            {
                action(viewModelAware);
            }
        }
    }
}

namespace Prism.Navigation.TabbedPages
{
    public static class TabbedNavigationExtensions
    {
        public static Task<INavigationResult> SelectTabAsync(this INavigationService navigationService, string name, INavigationParameters parameters = null)
        {
            return ((PageNavigationService)navigationService).SelectTabAsync(name, parameters);
        }
    }
}
