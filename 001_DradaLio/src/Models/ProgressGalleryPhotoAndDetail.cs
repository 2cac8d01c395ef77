using System;

namespace DradaLio.Models
{
    /// <summary>
    /// One day of the progress gallery: the day's weight and waist as text and its photos.
    /// </summary>
    public class ProgressGalleryPhotoAndDetail
    {
        public DateTime Date { get; set; }

        public string Weight { get; set; }

        public string Waist { get; set; }

        public PhotoDetail Front { get; set; }

        public PhotoDetail Side { get; set; }
    }
}
