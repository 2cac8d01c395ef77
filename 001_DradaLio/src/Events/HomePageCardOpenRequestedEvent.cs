/*
 * Prism event that carries a HomePageRequestableCard value to its subscribers.
 */
using Prism.Events;
using DradaLio.Views;

namespace DradaLio.Events
{
    public class HomePageCardOpenRequestedEvent : PubSubEvent<HomePageRequestableCard>
    {
        public HomePageCardOpenRequestedEvent()
        {
        }
    }
}
