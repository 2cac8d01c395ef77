using DradaLio.Models.Api;

using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// Marks that a member's weekly food info has been stored; the days and pools themselves are
    /// kept in their own tables.
    /// </summary>
    public class FoodInfo
    {
        [PrimaryKey]
        public string MemberID { get; set; }

        [Ignore]
        public FoodInfoDayDto[] FoodInfoDays { get; set; }

        [Ignore]
        public FoodInfoPoolDto[] FoodInfoPools { get; set; }
    }
}
