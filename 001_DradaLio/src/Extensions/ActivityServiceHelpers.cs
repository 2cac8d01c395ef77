/*
 * Extension methods that put a one-item placeholder list or default tips text in place of an empty
 * workout body-target list, equipment list or tips string.
 */
using DradaLio.Models;
using System.Collections.Generic;

namespace DradaLio.Extensions
{
    public static class ActivityServiceHelpers
    {
        public static List<WorkoutBodyTarget> GetBodyTargets(this List<WorkoutBodyTarget> x)
        {
            // A non-empty list is returned as the same instance, not a copy, so changes made to
            // the result also change the caller's list.
            if (x.Count > 0)
            {
                return x;
            }

            // An empty list is not filled. A new one-item list is built instead.
            var newList = new List<WorkoutBodyTarget>();
            var newTarget = new WorkoutBodyTarget { Description = "No specific Body Targets" };
            newList.Add(newTarget);
            return newList;
        }

        public static List<WorkoutEquipment> GetWorkoutEquipments(this List<WorkoutEquipment> x)
        {
            if (x.Count > 0)
            {
                return x;
            }

            var newList = new List<WorkoutEquipment>();
            var newTarget = new WorkoutEquipment { Description = "No Equipment Required" };
            newList.Add(newTarget);
            return newList;
        }

        public static string GetTipsAndTricks(this string tipsAndTricks)
        {
            // Null, empty and whitespace-only tips all count as missing.
            if (!string.IsNullOrWhiteSpace(tipsAndTricks))
            {
                return tipsAndTricks;
            }

            return "Try your best!";
        }
    }
}
