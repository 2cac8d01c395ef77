using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Stores a member's progress photos; rows are matched to a member by Id
    /// </summary>
    public interface IPhotoDetailDataStore : IDataStore<PhotoDetail>
    {
        /// <summary>
        ///     Gets all photos of a member
        /// </summary>
        Task<IList<PhotoDetail>> GetAllForMemberIdAsync(string memberId);

        /// <summary>
        ///     Deletes all photos of a member and returns how many went
        /// </summary>
        Task<int> DeleteAllForMemberIdAsync(string memberId);
    }
}
