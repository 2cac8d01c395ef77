/*
 * Maps a workout type code to a background colour hex string and a white icon file name. Only the
 * exact, case-sensitive codes MICROWAVE_MOVES and STRETCHES get their own colour and icon, and any
 * other code gets the shared default.
 */
using Xamarin.Forms;

namespace DradaLio.Functions
{
    public static class WorkoutType
    {
        private const string MICROWAVE_MOVES_COLOUR = "#67A040";
        private const string STRETCHES_COLOUR = "#60A4D0";

        public static string GetFrameBgColourForType(string typeTxt, string overrideColour = "")
        {
            if (typeTxt == "MICROWAVE_MOVES")
                return MICROWAVE_MOVES_COLOUR;

            if (typeTxt == "STRETCHES")
                return STRETCHES_COLOUR;

            // The override applies only to other codes; the two known types keep their fixed
            // colours.
            if (!string.IsNullOrEmpty(overrideColour))
                return overrideColour;

            return "#ff8f57";
        }

        public static string GetSvgForType(string typeTxt)
        {
            if (typeTxt == "MICROWAVE_MOVES")
                return @"MICROWAVE_MOVES_SYMBOL_WHITE.svg";

            if (typeTxt == "STRETCHES")
                return @"STRETCHES_SYMBOL_WHITE.svg";
            
            return @"Movement_Program_White.svg";
        }

        /// <summary>
        /// Returns the header text unchanged, whatever the workout type.
        /// </summary>
        internal static string GetHeaderText(string originalHeaderTxt, string workoutType)
        {
            return originalHeaderTxt;
        }
    }
}
