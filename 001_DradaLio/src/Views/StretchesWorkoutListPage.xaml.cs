/*
 * Page code-behind that loads its compiled XAML and exposes an event aggregator, taking the view
 * model's when present or else one resolved from the Prism container.
 */
using DradaLio.ViewModels;
using Prism;
using Prism.Events;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StretchesWorkoutListPage : BasePage
    {
        /// <summary>
        /// Uses the fallback when BindingContext is null or its Events is null.
        /// </summary>
        public IEventAggregator Events => ((StretchesWorkoutListPageViewModel)BindingContext)?.Events ?? _event.Value;
        /// <summary>
        /// Lazy resolves from the container only on first fallback use, then reuses that instance.
        /// </summary>
        private readonly Lazy<IEventAggregator> _event = new Lazy<IEventAggregator>(() => (IEventAggregator)Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IEventAggregator)));

        public StretchesWorkoutListPage()
		{
			InitializeComponent ();
		}
	}
}
