/*
 * Prism event that carries a media plugin MediaFile to its subscribers.
 */
using Prism.Events;
using Plugin.Media.Abstractions; 

namespace DradaLio.Events
{
    public class FrontPhotoTakenEvent : PubSubEvent<MediaFile>
    {
        public FrontPhotoTakenEvent()
        {
        }
    }

   
}
