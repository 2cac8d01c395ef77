using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using DradaLio.Controls;
using DradaLio.Events;
using DradaLio.ViewModels;
using Prism.Events;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MicrowaveMovesWorkoutListPage : BasePage
    {
        /// <summary>
        /// Resolves the event aggregator from the Prism container only on first use, and is used
        /// only when no view-model aggregator is available.
        /// </summary>
        private readonly Lazy<IEventAggregator> _event = new Lazy<IEventAggregator>(() => (IEventAggregator)Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IEventAggregator))) ;

        /// <summary>
        /// Prefers the bound view model's aggregator and falls back to the container's when
        /// BindingContext is null or its Events is null.
        /// </summary>
        public IEventAggregator Events => ((MicrowaveMovesWorkoutListPageViewModel)BindingContext)?.Events ?? _event.Value;
        public MicrowaveMovesWorkoutListPage()
        {
            InitializeComponent();

            // Delivery is marshalled to the UI thread because the handler moves the
            // CollectionView.
            Events.GetEvent<CollectionScrollEvent>().Subscribe(
            index =>
            {
                // The published value is an item index in the list.
                WorkoutListCollectionView.ScrollTo(index);
            },
            ThreadOption.UIThread);
        }
    }
}
