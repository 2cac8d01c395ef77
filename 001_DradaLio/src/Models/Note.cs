using System;

namespace DradaLio.Models
{
    /// <summary>
    /// A member's note sent with weight uploads. Id holds the member id.
    /// </summary>
    public class Note
    {
        public string Id { get; set; }

        public string Text { get; set; }

        public DateTimeOffset CreatedOn { get; set; } = DateTimeOffset.Now;
    }
}
