/*
 * Publishes the type name of the page inside a newly selected navigation tab, using the view
 * model's event aggregator or, failing that, one resolved lazily from the Prism container.
 */
using System;
using DradaLio.Events;
using DradaLio.ViewModels;
using Prism;
using Prism.Events;
using Xamarin.Forms;

namespace DradaLio.Views
{
    public partial class MainPage : CustomTabbedPage
    {
        public IEventAggregator Events =>
            ((MainPageViewModel) BindingContext)?.Events ?? _event.Value;

        private readonly Lazy<IEventAggregator> _event =
            new Lazy<IEventAggregator>(() => (IEventAggregator) Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IEventAggregator)));

        public MainPage()
        {
            InitializeComponent();
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            // Tabs that aren't NavigationPages publish nothing, and a navigation page with no
            // current page publishes an empty string.
            if (CurrentPage is NavigationPage np)
            {
                Events.GetEvent<TabChangedEvent>().Publish(np.CurrentPage?.GetType().Name ?? string.Empty);
            }
        }
    }
}
