/*
 * Prism event with no payload, passed through the event aggregator as a bare signal.
 */
using Prism.Events; 

namespace DradaLio.Events
{
    public class CloseButtonTappedEvent : PubSubEvent
    {
        public CloseButtonTappedEvent()
        {
        }
    }
}
