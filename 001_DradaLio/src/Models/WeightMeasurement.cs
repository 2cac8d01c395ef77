using System;

namespace DradaLio.Models
{
    /// <summary>
    /// One dated entry per save. Id holds the member id, so a member has many rows and the table
    /// has no primary key.
    /// </summary>
    public class WeightMeasurement
    {
        public string Id { get; set; }

        /// <summary>
        /// Weight in kilograms.
        /// </summary>
        public decimal Weight { get; set; }

        public DateTimeOffset CreatedOn { get; set; } = DateTimeOffset.Now;
    }
}
