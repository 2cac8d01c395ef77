using System;

namespace DradaLio.Models
{
    /// <summary>
    /// A day's latest front and side photos; either may be null.
    /// </summary>
    public class PhotoFrontAndSidePair
    {
        /// <summary>
        /// The local calendar day.
        /// </summary>
        public DateTime Date { get; set; }

        public PhotoDetail Front { get; set; }

        public PhotoDetail Side { get; set; }
    }
}
