using System;

namespace DradaLio.Models
{
    /// <summary>
    /// One dated entry per save. Id holds the member id, so a member has many rows and the table
    /// has no primary key.
    /// </summary>
    public class WaistMeasurement
    {
        public string Id { get; set; }

        /// <summary>
        /// Waist size in whole centimetres.
        /// </summary>
        public int Size { get; set; }

        public DateTimeOffset CreatedOn { get; set; } = DateTimeOffset.Now;
    }
}
