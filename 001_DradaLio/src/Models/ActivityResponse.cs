using System.ComponentModel;

namespace DradaLio.Models
{
    /// <summary>
    /// How a workout felt, or (3 to 5, ImproveTrainingPage) why it was not finished. Stored as its
    /// int, where 0 means no answer; the description is the text sent to the server.
    /// </summary>
    public enum ActivityResponse
    {
        [Description("")]
        None = 0,

        [Description("Too Easy")]
        TooEasy = 1,

        [Description("Just Right")]
        JustRight = 2,

        [Description("Too Hard")]
        TooHard = 3,

        [Description("No Time")]
        NoTime = 4,

        [Description("Just Looking")]
        JustLooking = 5
    }
}
