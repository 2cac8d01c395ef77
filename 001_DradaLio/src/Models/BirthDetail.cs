using System;

using DradaLio.Resources;

namespace DradaLio.Models
{
    /// <summary>
    /// Year of birth and sex, one dated entry per save. Id holds the member id, so the table has
    /// no primary key.
    /// </summary>
    public class BirthDetail
    {
        /// <summary>
        /// Names the "nothing chosen" value of <see cref="Models.Gender"/>.
        /// </summary>
        public static class GenderSelection
        {
            public const Gender NoSelection = Gender.NotSpecified;
        }

        public string Id { get; set; }

        /// <summary>
        /// 0 when not entered.
        /// </summary>
        public int YearOfBirth { get; set; }

        public Gender Gender { get; set; }

        public DateTimeOffset CreatedOn { get; set; } = DateTimeOffset.Now;

        public string GetYearOfBirthString() =>
            YearOfBirth == 0 ? Strings.NotEntered : YearOfBirth.ToString();

        public string GetGenderString() =>
            Gender == GenderSelection.NoSelection ? Strings.NotEntered : Gender.ToString();
    }
}
