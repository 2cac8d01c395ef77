// Stand-in for the DradaLio app's backend: the in-memory state the API server works on.
// It is seeded from seed.json beside the server and lives only as long as the process.
// Every access goes through lock (Sync).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace DradaLio.ApiServer
{
    public class ServerState
    {
        private static readonly JsonSerializerOptions _seedJson = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver()
        };

        [JsonIgnore]
        public object Sync { get; } = new object();

        public string HostRelease { get; set; } = "DradaLio stand-in API;Build 1.0";
        public string AppAuthentication { get; set; } = "dradalio-app-key";
        public List<string> AppReleases { get; set; } = new List<string> { "T1" };
        public string Environment { get; set; } = "TEST";
        public string RequestsAvailable { get; set; } = "BFP.ForgotPassword";
        public string MediaBaseUrl { get; set; } = "https://media.dradalio.example";
        public List<Household> Households { get; set; } = new List<Household>();
        public List<Meal> Meals { get; set; } = new List<Meal>();
        public Dictionary<string, List<PlanDay>> Plans { get; set; } = new Dictionary<string, List<PlanDay>>(StringComparer.OrdinalIgnoreCase);
        public List<ActivityQuestion> StartQuestions { get; set; } = new List<ActivityQuestion>();
        public List<ActivityQuestion> EndQuestions { get; set; } = new List<ActivityQuestion>();
        public Dictionary<string, string> Disclaimers { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, Workout> WorkoutLibrary { get; set; } = new Dictionary<string, Workout>();
        public List<MovementProgram> Programs { get; set; } = new List<MovementProgram>();
        public List<Workout> MicrowaveMoves { get; set; } = new List<Workout>();
        public List<Workout> Stretches { get; set; } = new List<Workout>();
        public List<HealthyHabit> HealthyHabits { get; set; } = new List<HealthyHabit>();

        // Runtime state.
        [JsonIgnore]
        public Dictionary<string, Session> Sessions { get; } = new Dictionary<string, Session>();
        [JsonIgnore]
        public Dictionary<string, string> OrderingTokens { get; } = new Dictionary<string, string>();

        public static ServerState Load(string path)
        {
            var state = JsonSerializer.Deserialize<ServerState>(File.ReadAllText(path), _seedJson);
            state.Prepare();
            return state;
        }

        /// <summary>Fills what the seed leaves to computation: media links, program weeks, notification times.</summary>
        private void Prepare()
        {
            Plans = new Dictionary<string, List<PlanDay>>(Plans, StringComparer.OrdinalIgnoreCase);
            Disclaimers = new Dictionary<string, string>(Disclaimers, StringComparer.OrdinalIgnoreCase);
            foreach (var pair in WorkoutLibrary)
            {
                pair.Value.Key ??= pair.Key;
                FillLinks(pair.Value);
            }
            foreach (var w in MicrowaveMoves.Concat(Stretches))
            {
                FillLinks(w);
            }
            foreach (var p in Programs)
            {
                p.Weeks = new List<ProgramWeek>();
                for (var i = 0; i < p.WeekPlan.Count; i++)
                {
                    var week = new ProgramWeek { WeekNumber = i + 1 };
                    for (var j = 0; j < p.WeekPlan[i].Count; j++)
                    {
                        var w = WorkoutLibrary[p.WeekPlan[i][j]].Clone();
                        w.ActivityID = p.ProgramID * 100 + (i + 1) * 10 + j + 1;
                        week.Workouts.Add(w);
                    }
                    p.Weeks.Add(week);
                }
            }
            var now = DateTime.Now;
            foreach (var m in Households.SelectMany(h => h.Members))
            {
                foreach (var n in m.Notifications.Where(n => n.When == default))
                {
                    n.When = now.AddHours(-n.HoursAgo);
                    n.When = n.When.AddTicks(-(n.When.Ticks % TimeSpan.TicksPerSecond));
                }
            }
        }

        private void FillLinks(Workout w)
        {
            var b = MediaBaseUrl.TrimEnd('/') + "/";
            w.VideoLinkHD ??= $"{b}videos/{w.Key}_hd.mp4";
            w.VideoLinkMD ??= $"{b}videos/{w.Key}_md.mp4";
            w.VideoLinkSD ??= $"{b}videos/{w.Key}_sd.mp4";
            w.ThumbnailRectangle ??= $"{b}thumbs/{w.Key}_rect.jpg";
            w.ThumbnailTile ??= $"{b}thumbs/{w.Key}_tile.jpg";
            w.InterstitialThumbNail ??= $"{b}thumbs/{w.Key}_inter.jpg";
        }

        public IEnumerable<Member> AllMembers => Households.SelectMany(h => h.Members);

        public Household HouseholdOf(int householdId) => Households.FirstOrDefault(h => h.HouseholdID == householdId);

        public MovementProgram Program(int programId) => Programs.FirstOrDefault(p => p.ProgramID == programId);

        /// <summary>Any workout the app can log: program workouts, microwave moves, stretches.</summary>
        public Workout FindActivity(int activityId) =>
            Programs.SelectMany(p => p.Weeks).SelectMany(w => w.Workouts)
                .Concat(MicrowaveMoves).Concat(Stretches)
                .FirstOrDefault(w => w.ActivityID == activityId);
    }

    public class Session
    {
        public string Token { get; set; }
        public DateTime Created { get; set; }
        public string IpAddress { get; set; }
        public int? HouseholdID { get; set; }
        public int? MemberID { get; set; }
    }

    public class Household
    {
        public int HouseholdID { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public int OfficeID { get; set; }
        public List<Member> Members { get; set; } = new List<Member>();
    }

    public class Member
    {
        public int MemberID { get; set; }
        public string Name { get; set; }
        public string Contact { get; set; }
        public string Pin { get; set; }
        public string Plan { get; set; } = "classic";
        public List<Notification> Notifications { get; set; } = new List<Notification>();
        public WeightGoal WeightGoal { get; set; }
        public List<WeightEntry> WeightProgress { get; set; } = new List<WeightEntry>();
        public List<string> StartAnswers { get; set; } = new List<string>();
        public List<string> EndAnswers { get; set; } = new List<string>();
        public int CurrentProgramID { get; set; }
        public Dictionary<int, int> Ratings { get; set; } = new Dictionary<int, int>();
        public List<ActivityLogEntry> Activities { get; set; } = new List<ActivityLogEntry>();
        public List<CustomActivity> CustomActivities { get; set; } = new List<CustomActivity>();

        [JsonIgnore]
        public string PinStatus => string.IsNullOrEmpty(Pin) ? "New" : "Enter";
    }

    public class Notification
    {
        public int Id { get; set; }
        public DateTime When { get; set; }
        public double HoursAgo { get; set; }
        public string Type { get; set; } = "general";
        public bool Read { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Icon { get; set; }
    }

    public class WeightGoal
    {
        public int HeightCM { get; set; }
        public decimal WeightKG { get; set; }
        public int BirthYear { get; set; }
        public string Sex { get; set; }
        public int WaistCM { get; set; }
        public decimal GoalWeightKG { get; set; }
        public string Notes { get; set; }
        public DateTime SetOn { get; set; }
    }

    public class WeightEntry
    {
        public DateTime When { get; set; }
        public decimal WeightKG { get; set; }
        public int WaistCM { get; set; }
        public string Notes { get; set; }
        public string ProgressMessage { get; set; }
    }

    public class ActivityLogEntry
    {
        public DateTime When { get; set; }
        public int ActivityID { get; set; }
        public int ActualTimeSpent { get; set; }
        public bool Completed { get; set; }
        public string ActivityResponse { get; set; }
        public string WorkoutFeedback { get; set; }
    }

    public class CustomActivity
    {
        public DateTime When { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public bool Completed { get; set; }
        public int Minutes { get; set; }
    }

    public class Meal
    {
        public int MealID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string LinkImage { get; set; }
        public string LinkThumbnail { get; set; }
    }

    /// <summary>One weekday of a weekly plan; Pools maps a meal type (Dinner, Lite Meal, Soup, Dessert, ...) to meal ids.</summary>
    public class PlanDay
    {
        public string Day { get; set; }
        public int? Breakfast { get; set; }
        public int? Lunch { get; set; }
        public string Reminder { get; set; }
        public Dictionary<string, List<int>> Pools { get; set; } = new Dictionary<string, List<int>>();
    }

    public class ActivityQuestion
    {
        public string QuestionID { get; set; }
        public string Question { get; set; }
        public List<ActivityAnswer> Answers { get; set; } = new List<ActivityAnswer>();
    }

    public class ActivityAnswer
    {
        public string AnswerID { get; set; }
        public string Answer { get; set; }
        public string AnswerDisplay { get; set; }
        /// <summary>Start answers only: the movement program this answer selects.</summary>
        public int? ProgramID { get; set; }
    }

    public class Workout
    {
        public string Key { get; set; }
        public int ActivityID { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string TipsAndTricks { get; set; }
        public decimal SuggestedTime { get; set; }
        public List<string> Equipment { get; set; } = new List<string>();
        public List<string> BodyTarget { get; set; } = new List<string>();
        public string VideoLinkHD { get; set; }
        public string VideoLinkMD { get; set; }
        public string VideoLinkSD { get; set; }
        public string ThumbnailRectangle { get; set; }
        public string ThumbnailTile { get; set; }
        public string InterstitialThumbNail { get; set; }

        public Workout Clone()
        {
            var w = (Workout)MemberwiseClone();
            w.Equipment = new List<string>(Equipment);
            w.BodyTarget = new List<string>(BodyTarget);
            return w;
        }
    }

    public class MovementProgram
    {
        public int ProgramID { get; set; }
        public int Level { get; set; }
        public string ProgramName { get; set; }
        public string ShortProgramName { get; set; }
        public string ProgramColour { get; set; }
        /// <summary>The next level; the program itself at the top level (redo).</summary>
        public int NextProgramID { get; set; }
        /// <summary>Seed: per week, the WorkoutLibrary keys of its workouts.</summary>
        public List<List<string>> WeekPlan { get; set; } = new List<List<string>>();
        [JsonIgnore]
        public List<ProgramWeek> Weeks { get; set; } = new List<ProgramWeek>();
    }

    public class ProgramWeek
    {
        public int WeekNumber { get; set; }
        public List<Workout> Workouts { get; set; } = new List<Workout>();
    }

    public class HealthyHabit
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string CardImage { get; set; }
        public string CardLink { get; set; }
    }
}
