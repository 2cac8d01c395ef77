using System.Collections.Generic;
using System.Threading.Tasks;
using DradaLio.Models;

namespace DradaLio.Services
{

    /// <summary>
    /// Groups the member data used by the profile and progress screens.
    /// </summary>
    public interface IMemberDetailsDataService
    {
        /// <summary>
        /// Clears all member specific data stored on the device
        /// </summary>
        Task<bool> ClearAllMemberData();
        

        /// <summary>
        /// Loads the member's goal/current/start weight with a default for each if missing.
        /// </summary>
        Task<(GoalWeightMeasurement GoalWeight, WeightMeasurement StartWeight, BirthDetail BirthDetail)> GetDataOrDefaultsForMyProfile();

        /// <summary>
        /// Load's all of the member's before/after progress photos
        /// </summary>
        /// <returns>List of progress photo pairs.</returns>
        Task<List<PhotoFrontAndSidePair>> LoadMemberProgressPhotos();
    }
}
