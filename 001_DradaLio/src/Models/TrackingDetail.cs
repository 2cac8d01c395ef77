namespace DradaLio.Models
{
    /// <summary>
    /// Records that a member started weight tracking. Id holds the member id and a row is added
    /// on each start, so the table has no primary key.
    /// </summary>
    public class TrackingDetail
    {
        public string Id { get; set; }

        public bool Active { get; set; }
    }
}
