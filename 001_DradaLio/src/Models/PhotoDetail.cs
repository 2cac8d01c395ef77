using System;

using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// A progress photo file on the device. Id holds the member id, so the table has no primary
    /// key.
    /// </summary>
    public class PhotoDetail
    {
        public string Id { get; set; }

        public PhotoSubject Subject { get; set; }

        /// <summary>
        /// Local path of the photo file.
        /// </summary>
        public string Path { get; set; }

        public DateTimeOffset CreatedOn { get; set; } = DateTimeOffset.Now;

        /// <summary>
        /// The local day the photo was taken, for display.
        /// </summary>
        [Ignore]
        public string CreatedOnString => CreatedOn.ToLocalTime().ToString("d MMM yyyy");
    }
}
