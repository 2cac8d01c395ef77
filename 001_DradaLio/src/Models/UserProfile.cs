using System;
using System.Collections.Generic;
using System.Linq;

using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// The logged-in member, stored under the member id the server gave at login.
    /// </summary>
    public class UserProfile
    {
        [PrimaryKey]
        public int MemberID { get; set; }

        public string MemberName { get; set; }

        public string MemberContact { get; set; }

        public string MemberLogin { get; set; }

        public int OfficeId { get; set; }

        public bool HasSavedLogin { get; set; }

        public bool HasSeenWelcome { get; set; }

        public DateTimeOffset ModifiedOn { get; set; }

        /// <summary>
        /// Taken from the login response on each login; not stored.
        /// </summary>
        [Ignore]
        public int HouseHoldIDObfuscated { get; set; }

        /// <summary>
        /// Household members from the latest login; the rows themselves live in MemberListDetails.
        /// </summary>
        [Ignore]
        public List<MemberListDetails> MemberList { get; set; } = new List<MemberListDetails>();

        public bool IsMultiMemberProfile() => MemberList.Count > 1;

        /// <summary>
        /// The household member whose name is the profile's current member name, or null.
        /// </summary>
        public MemberListDetails GetCurrentMemberDetailForName() =>
            MemberList.FirstOrDefault(m => m.Name == MemberName);
    }
}
