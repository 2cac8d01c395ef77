using Prism.Events;
using Plugin.Media.Abstractions; 

namespace DradaLio.Events
{
    /// <summary>
    /// Carries the birth year that was found to be under age.
    /// </summary>
    public class UnderAgeBirthYearEvent : PubSubEvent<int>
    {
        public UnderAgeBirthYearEvent()
        {
        }
    }
}
