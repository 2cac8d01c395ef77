/*
 * Shows or hides a disclaimer on this page whenever an UnderAgeBirthYearEvent is published through
 * the injected Prism event aggregator, based on that event's integer payload.
 */
using DradaLio.Events;
using Prism.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeightLossBirthPage : BasePage
    {
        public IEventAggregator Events { get; }

        public WeightLossBirthPage(
            IEventAggregator events)
        {
            InitializeComponent();
            this.Events = events;
            // Subscribing after InitializeComponent ensures UnderAgeDisclaimer exists before any
            // handler call.
            Events.GetEvent<UnderAgeBirthYearEvent>().Subscribe(HandleUnderAgeBirthYearEvent);
        }

        private void HandleUnderAgeBirthYearEvent(int obj)
        {
            // The payload 17 shows the disclaimer; 18 or more hides it.
            var condition = obj < 18;
            UnderAgeDisclaimer.IsVisible = condition;

        }
    }
}
