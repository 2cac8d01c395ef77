using DradaLio.Models;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Stores the members of a household login, keyed by member reference
    /// </summary>
    public interface IMemberListDetailDataStore : IDataStore<MemberListDetails>
    {
    }
}
