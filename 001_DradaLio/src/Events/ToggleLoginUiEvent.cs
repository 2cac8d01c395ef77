/*
 * Prism event that carries one boolean to its subscribers through the aggregator.
 */
using Prism.Events;

namespace DradaLio.Events
{
    public class ToggleLoginUiEvent : PubSubEvent<bool>
    {
        public ToggleLoginUiEvent()
        {
        }
    }
}
