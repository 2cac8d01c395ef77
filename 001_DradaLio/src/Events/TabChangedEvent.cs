/*
 * Prism event that carries one string to its subscribers through the aggregator.
 */
using Prism.Events; 

namespace DradaLio.Events
{
    public class TabChangedEvent : PubSubEvent<string>
    {
        public TabChangedEvent()
        {
        }
    }
}
