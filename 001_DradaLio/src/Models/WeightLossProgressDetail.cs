using System;

namespace DradaLio.Models
{
    /// <summary>
    /// The server's assessment (HTML) of a weigh-in, one dated entry per weigh-in. Id holds the
    /// member id, so the table has no primary key.
    /// </summary>
    public class WeightLossProgressDetail
    {
        public string Id { get; set; }

        public string Assessment { get; set; }

        public DateTimeOffset CreatedOn { get; set; } = DateTimeOffset.Now;
    }
}
