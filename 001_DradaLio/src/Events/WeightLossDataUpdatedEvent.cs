/*
 * Prism event with no payload, passed through the event aggregator as a bare signal.
 */
using Prism.Events;
using Plugin.Media.Abstractions; 

namespace DradaLio.Events
{
    public class WeightLossDataUpdatedEvent : PubSubEvent
    {
        public WeightLossDataUpdatedEvent()
        {
        }
    }
}
