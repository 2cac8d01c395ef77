/*
 * Prism event that carries one integer to its subscribers through the aggregator.
 */
using Prism.Events;

namespace DradaLio.Events
{
    public class CollectionScrollEvent : PubSubEvent<int>
    {
    }
}
