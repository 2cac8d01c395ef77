// Stand-in for Prism (PrismApplicationBase, IPlatformInitializer, IActiveAware) and Prism.Ioc, with the
// container's work handed on to Microsoft.Extensions.DependencyInjection.
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Prism.AppModel;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>
    /// Builds the application's services when it is constructed: the fixed services, then the
    /// platform initializer's and then the app's registrations go into a
    /// Microsoft.Extensions.DependencyInjection collection, which is then built, and only after
    /// that are the root navigation service made and OnInitialized called. Navigation and dialog
    /// names are kept in dictionaries, where a later registration under a name replaces an earlier
    /// one. Each page created through the container gets its own scope, so its view model's
    /// INavigationService is bound to that page.
    /// </summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }

    public abstract class PrismApplicationBase : Application
    {
        private readonly IPlatformInitializer _platformInitializer;

        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            _platformInitializer = platformInitializer;
            var container = new ContainerExtension();
            Container = container;
            container.RegisterInstance<IContainerProvider>(container);
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterSingleton<IPageDialogService, PageDialogService>();
            container.RegisterSingleton<IDialogService, DialogService>();
            container.RegisterSingleton<IDeviceService, DeviceService>();
            _platformInitializer?.RegisterTypes(container);
            RegisterTypes(container);
            container.FinalizeExtension();
            NavigationService = container.CreateNavigationService(null);
            ModalPopped += (s, e) => PageUtilities.OnSystemPopped(e.Modal);
            OnInitialized();
        }

        public new static PrismApplicationBase Current => Application.Current as PrismApplicationBase;

        public IContainerProvider Container { get; }

        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }

    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer platformInitializer = null) : base(platformInitializer)
        {
        }
    }
}

namespace Prism.AppModel
{
    public interface IPageLifecycleAware
    {
        void OnAppearing();

        void OnDisappearing();
    }
}

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry RegisterInstance(Type type, object instance);

        /// <summary>
        /// Maps a navigation or dialog name to its view and view model (null: Prism's naming convention).
        /// </summary>
        IContainerRegistry RegisterForNavigation(Type view, Type viewModel, string name);

        IContainerRegistry RegisterDialog(Type view, Type viewModel, string name);
    }

    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.Register(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry Register<T>(this IContainerRegistry registry) => registry.Register(typeof(T), typeof(T));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry) => registry.RegisterSingleton(typeof(T), typeof(T));

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance) => registry.RegisterInstance(typeof(T), instance);

        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null) where TView : Page => registry.RegisterForNavigation(typeof(TView), null, name ?? typeof(TView).Name);

        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry, string name = null) where TView : Page => registry.RegisterForNavigation(typeof(TView), typeof(TViewModel), name ?? typeof(TView).Name);

        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry registry, string name = null) where TView : View where TViewModel : IDialogAware => registry.RegisterDialog(typeof(TView), typeof(TViewModel), name ?? typeof(TView).Name);
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));
    }

    /// <summary>
    /// Holds the page that a page-scoped INavigationService belongs to.
    /// </summary>
    internal class PageScope
    {
        public Page Page { get; set; }
    }

    internal class ContainerExtension : IContainerRegistry, IContainerProvider
    {
        private readonly ServiceCollection _services = new ServiceCollection();
        private IServiceProvider _provider;

        public ContainerExtension()
        {
            _services.AddScoped<PageScope>();
            _services.AddScoped<INavigationService>(sp => new PageNavigationService(this, sp.GetRequiredService<PageScope>()));
        }

        public Dictionary<string, (Type View, Type ViewModel)> Pages { get; } = new Dictionary<string, (Type, Type)>();

        public Dictionary<string, (Type View, Type ViewModel)> Dialogs { get; } = new Dictionary<string, (Type, Type)>();

        public IContainerRegistry Register(Type from, Type to)
        {
            _services.AddTransient(from, to);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            _services.AddSingleton(from, to);
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _services.AddSingleton(type, instance);
            return this;
        }

        public IContainerRegistry RegisterForNavigation(Type view, Type viewModel, string name)
        {
            Pages[name] = (view, viewModel);
            return this;
        }

        public IContainerRegistry RegisterDialog(Type view, Type viewModel, string name)
        {
            Dialogs[name] = (view, viewModel);
            return this;
        }

        public void FinalizeExtension()
        {
            _provider = _services.BuildServiceProvider();
        }

        public object Resolve(Type type) => Resolve(_provider, type);

        public INavigationService CreateNavigationService(Page page)
        {
            var scope = _provider.CreateScope();
            scope.ServiceProvider.GetRequiredService<PageScope>().Page = page;
            return scope.ServiceProvider.GetRequiredService<INavigationService>();
        }

        /// <summary>
        /// Creates a view and its view model in a scope of their own, so the view model's
        /// INavigationService belongs to that page.
        /// </summary>
        public (T View, object ViewModel) CreateViewWithViewModel<T>(Type viewType, Type viewModelType) where T : class
        {
            var scope = _provider.CreateScope();
            var view = (T)Resolve(scope.ServiceProvider, viewType);
            scope.ServiceProvider.GetRequiredService<PageScope>().Page = view as Page;
            viewModelType = viewModelType ?? ConventionViewModel(viewType);
            return (view, viewModelType == null ? null : Resolve(scope.ServiceProvider, viewModelType));
        }

        public object CreateViewModelFor(Page page)
        {
            var viewModelType = ConventionViewModel(page.GetType());
            if (viewModelType == null)
            {
                return null;
            }

            var scope = _provider.CreateScope();
            scope.ServiceProvider.GetRequiredService<PageScope>().Page = page;
            return Resolve(scope.ServiceProvider, viewModelType);
        }

        /// <summary>
        /// Prism's convention: Views.XPage gives ViewModels.XPageViewModel, Views.XView gives ViewModels.XViewModel.
        /// </summary>
        public static Type ConventionViewModel(Type viewType)
        {
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View") ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }

        private static object Resolve(IServiceProvider provider, Type type)
        {
            return provider.GetService(type) ?? ActivatorUtilities.CreateInstance(provider, type);
        }
    }
}
