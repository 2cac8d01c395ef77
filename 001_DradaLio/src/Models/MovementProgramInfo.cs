using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// Name, colour and follow-on program of a member's current movement program.
    /// </summary>
    public class MovementProgramInfo : IEntity
    {
        [PrimaryKey, AutoIncrement, NotNull]
        public int Id { get; set; }

        public int MemberId { get; set; }

        public int MovementProgramId { get; set; }

        public string ProgramName { get; set; }

        public string ShortProgramName { get; set; }

        /// <summary>
        /// Hex colour such as "#ff8f57".
        /// </summary>
        public string ProgramColour { get; set; }

        /// <summary>
        /// 0 when there is no follow-on program.
        /// </summary>
        public int ProgressProgramID { get; set; }

        public string ProgressProgramText { get; set; }
    }
}
