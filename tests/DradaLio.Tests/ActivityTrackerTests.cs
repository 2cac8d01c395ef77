/*
 * End-to-end tests of the ActiveATE tracker, each against a fresh API server on a free local port
 * (port 0) and a phone run pointed at its Url. A test feeds phone.Run arrays of input lines,
 * sometimes with an action between them, then checks the recorded screens, the phone's SQLite
 * database and the server's state. The shared line arrays build on each other: StartProgram must
 * run before OpenTracker, and the tracker must be open before AddYogaForHalfAnHour.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DradaLio.ApiServer;
using Xunit;

namespace DradaLio.Tests
{
    /// <summary>
    /// The ActiveATE activity tracker from the Tracking tab: the week's results, a custom activity,
    /// the activity history and progressing the program.
    /// </summary>
    public class ActivityTrackerTests
    {
        /// <summary>A new member answers the start questions from the Movement Programs tile.</summary>
        private static readonly string[] StartProgram =
        {
            "tab ActiveATE", "tap Movement Programs", "answer OK", "tap DisclaimerCheckBox", "tap Continue",
            "tap I rarely exercise", "tap Next Question", "tap I enjoy it", "tap Next Question",
            "tap 20 minutes", "tap Next Question", "tap No", "tap Submit"
        };

        /// <summary>The tracking hub's ActiveATE card (its logo takes the tap).</summary>
        private static readonly string[] OpenTracker = { "tab Tracking", "tap SvgCachedImage" };

        /// <summary>
        /// Fills in the custom activity form and saves it; tests that need the form left unsaved
        /// drop the last line, "tap Save".
        /// </summary>
        private static readonly string[] AddYogaForHalfAnHour =
        {
            "tap Add a custom activity", "tap Activity", "type activityname Yoga", "tap AddActivityBtn",
            "tap Category", "pick categoryPicker Weights", "tap AddCategoryBtn", "pick timePicker 30 MIN", "tap AddTimeBtn", "tap Save"
        };

        /// <summary>
        /// A workout done through week 1 must show up on the tracker's results page.
        /// </summary>
        [Fact]
        public async Task AfterAWorkoutTheTrackerShowsTheWeeksResults()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle, StartProgram,
                    new[] { "tap Week 1", "tap Marching on the Spot", "tap ThisCard", "media-end", "tap SAVE & CONTINUE", "tap Just Right", "tap SUBMIT" },
                    OpenTracker, new[] { "tap Completed workouts" });

                // The screen after "tap Completed workouts" must be the results page.
                Assert.Contains("== ActiveAteActivityTrackerResultsPage: Activity Tracker", phone.LastScreen);
                // The trailing newline makes the pattern match only a whole "Week 1" button line,
                // so exactly one such button must exist.
                Assert.Single(Regex.Matches(phone.LastScreen, "Button: Week 1\n"));
                Assert.Contains("Button: Week 4", phone.LastScreen);
                Assert.Contains("Label: Completed 1 of 3 program workouts", phone.LastScreen);
                Assert.Contains("Label: Marching on the Spot", phone.LastScreen);
                // The Just Right image shows that the rating given after the workout is kept.
                Assert.Contains("JustRightSelected.svg", phone.LastScreen);
            }
        }

        /// <summary>
        /// One saved custom activity must reach three places: the results page, the phone's
        /// database and the server.
        /// </summary>
        [Fact]
        public async Task ACustomActivityIsStoredSentAndCountedForTheWeek()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle, StartProgram, OpenTracker, AddYogaForHalfAnHour, new[] { "tap Custom activities" });

                // Screens match by the line they start with; the first "tap AddTimeBtn" screen
                // shows the summary built from the three choices before Save.
                Assert.Contains("Label: 30 min. - Weights - Yoga", phone.Screens.First(s => s.StartsWith("tap AddTimeBtn")));
                Assert.Contains("== ActiveAteActivityTrackerResultsPage:", phone.LastScreen);
                Assert.Contains("Label: 30mins", phone.LastScreen);
                Assert.Contains("Label: Custom activities: 1", phone.LastScreen);
                Assert.Single(Regex.Matches(phone.LastScreen, "Label: Yoga\n"));

                using (var db = phone.OpenDatabase())
                {
                    // 30 minutes are stored as 30 × 60 × 1000 = 1800000 milliseconds, counted in
                    // week 1.
                    Assert.Equal(1, db.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM ActivityCompleted WHERE ActivityType = 'CUSTOM_ACTIVITY' AND ActivityName = 'Yoga' AND ActivityCategory = 'Weights' AND TimeTakenRawInMilliseconds = 1800000 AND WeekNumber = 1"));
                }

                // Server state is read only while holding its Sync lock, as in every test here.
                lock (server.State.Sync)
                {
                    // Single also checks that exactly one custom activity exists across all
                    // households.
                    var activity = server.State.Households.SelectMany(h => h.Members).SelectMany(m => m.CustomActivities).Single();
                    Assert.Equal(("Yoga", "Weights", 30), (activity.Description, activity.Category, activity.Minutes));
                }
            }
        }

        /// <summary>
        /// With the server stopped, a saved custom activity must leave no row on the phone.
        /// </summary>
        [Fact]
        public async Task ACustomActivityThatTheServerCannotTakeIsNotStored()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // SkipLast(1) drops "tap Save", so the form is filled in while the server is still
                // up.
                var filledIn = PhoneRun.LogInSingle.Concat(StartProgram).Concat(OpenTracker).Concat(AddYogaForHalfAnHour.SkipLast(1)).ToArray();
                // The action stops the server between the filled-in form and the save.
                phone.Run(filledIn, () => server.StopAsync().Wait(), new[] { "tap Save" });

                using (var db = phone.OpenDatabase())
                {
                    Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM ActivityCompleted WHERE ActivityType = 'CUSTOM_ACTIVITY'"));
                }
            }
        }

        /// <summary>
        /// The history page is opened once before any activity and checked again after one is
        /// added.
        /// </summary>
        [Fact]
        public async Task TheActivityHistoryListsTheMembersActivities()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // The history is reached from the More tab before the program is started.
                var openHistory = new[] { "tab More", "tap Profile", "tap My profile", "tap ActiveATE Activity History" };
                phone.Run(PhoneRun.LogInSingle, openHistory, StartProgram, OpenTracker, AddYogaForHalfAnHour, new[] { "tab More" });

                // The first visit, before any activity, shows the empty-history label.
                Assert.Contains("Label NoActivityRecordedLabel: No Activity Recorded", phone.Screens.First(s => s.StartsWith("tap ActiveATE Activity History")));
                // The asserts expect going back to More to land on the history page left open
                // there, now with Yoga listed.
                Assert.Contains("== ActiveAteProgressGalleryPage:", phone.LastScreen);
                Assert.Contains("Label: Yoga", phone.LastScreen);
                Assert.DoesNotContain("No Activity Recorded", phone.LastScreen);
            }
        }

        /// <summary>
        /// Ending a program asks the end questions, sends the answers and moves the member to
        /// another program.
        /// </summary>
        [Fact]
        public async Task ProgressingTheProgramAsksTheEndQuestionsAndLevelsUp()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle, StartProgram, OpenTracker,
                    new[] { "tap Progress to a new program", "answer Progress to a new program and end the existing one", "tap DisclaimerCheckBox", "tap Continue",
                        "tap Great", "tap Next Question", "tap Just right", "tap Next Question", "tap Better", "tap Submit", "tap Level Up" });

                // Only screens that contain "Your program is complete" count, since "tap Continue"
                // and "tap Submit" also appear in StartProgram.
                Assert.Contains("Label: 1. How did you find the program overall?", phone.Screens.First(s => s.StartsWith("tap Continue") && s.Contains("Your program is complete")));
                Assert.Contains("Button: Level Up", phone.Screens.First(s => s.StartsWith("tap Submit") && s.Contains("Your program is complete")));
                Assert.Contains("== TrackingHomePage:", phone.LastScreen);

                lock (server.State.Sync)
                {
                    // Only the member who answered end questions is checked; Single fails if none
                    // or several did.
                    var member = server.State.Households.SelectMany(h => h.Members).Single(m => m.EndAnswers.Any());
                    // Sorting makes the check independent of the order the answers were sent in.
                    Assert.Equal(new[] { "1101", "1202", "1301" }, member.EndAnswers.OrderBy(a => a).ToArray());
                    // After Level Up the member's current program must differ from program 1.
                    Assert.NotEqual(1, member.CurrentProgramID);
                }
            }
        }
    }
}
