using Prism.Events;
using Plugin.Media.Abstractions; 

namespace DradaLio.Events
{
    /// <summary>
    /// Carries the age that the entered birth year gives; the birth page shows its disclaimer under 18.
    /// </summary>
    public class UnderAgeBirthYearEvent : PubSubEvent<int>
    {
        public UnderAgeBirthYearEvent()
        {
        }
    }
}
