/*
 * Formats a millisecond count as short duration text with two-digit parts. It chooses a seconds,
 * minutes or hours form and drops trailing parts that are zero.
 */
using DradaLio.Resources;
using System;

namespace DradaLio.Functions
{
    public class TimeConversion
    {
        public static string ConvertIntMillisecondsToString(int milliseconds)
        {
            string retVal = string.Empty;
            TimeSpan duration = TimeSpan.FromMilliseconds(milliseconds);

            // For example, 5000 ms gives "05secs".
            if(duration.TotalSeconds < 60)
            {
                retVal = String.Format("{0:D2}secs", duration.Seconds);
                return retVal;
            }

            if(duration.TotalSeconds < 3600)
            {
                // Seconds runs from 0 to 59, so this is true only on a whole minute: 120000 ms
                // gives "02mins", and 125000 ms gives "02mins 05secs".
                if(duration.Seconds % 60 == 0)
                {
                    retVal = String.Format("{0:D2}mins", duration.Minutes);
                    return retVal;
                }

                retVal = String.Format("{0:D2}mins {1:D2}secs", duration.Minutes, duration.Seconds);
                return retVal;
            }
            
            // From one hour up, 3600000 ms gives "01hrs", 5400000 ms gives "01hrs 30mins", and
            // 5405000 ms gives "01hrs 30mins 05secs".
            if (duration.Minutes == 0 && duration.Seconds == 0)
            {
                retVal = String.Format("{0:D2}hrs", duration.Hours);
                return retVal;
            }

            if (duration.Seconds % 60 == 0)
            {
                retVal = String.Format("{0:D2}hrs {1:D2}mins", duration.Hours, duration.Minutes);
                return retVal;
            }

            retVal = String.Format("{0:D2}hrs {1:D2}mins {2:D2}secs", duration.Hours, duration.Minutes, duration.Seconds);
            return retVal;
        }
    }
}
