using DradaLio.Models;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Records when a member starts weight tracking
    /// </summary>
    public interface ITrackingDetailDataStore : IDataStore<TrackingDetail>
    {
    }
}
