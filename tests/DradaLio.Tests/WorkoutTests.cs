/*
 * Runs ActiveATE workout flows in the phone process against an in-process API server. Each flow
 * first accepts the disclaimer and answers the start questions, then works through a workout. Each
 * test checks the screens it passes, requires exactly one activity on the server, and in some
 * cases checks the app's local tables. The flows cover a movement program workout finished with
 * feedback, one ended early with a reason, a microwave move, and a stretch, which has no feedback
 * step.
 */
using System.Linq;
using System.Threading.Tasks;
using DradaLio.ApiServer;
using Xunit;

namespace DradaLio.Tests
{
    public class WorkoutTests
    {
        /// <summary>The lines that accept the disclaimer and answer the four start questions (as in ActiveAteTests).</summary>
        private static readonly string[] AnswerStartQuestions =
        {
            "answer OK", "tap DisclaimerCheckBox", "tap Continue",
            "tap I rarely exercise", "tap Next Question", "tap I enjoy it", "tap Next Question",
            "tap 20 minutes", "tap Next Question", "tap No", "tap Submit"
        };

        /// <summary>The activities the server holds for the single member.</summary>
        private static ActivityLogEntry[] Activities(ApiServerHost server)
        {
            // ToArray runs the lazy query inside the lock, so callers get a snapshot taken under
            // Sync rather than a query that reads shared state after the lock is released.
            lock (server.State.Sync)
            {
                // Flattens activities across all households and members. Only the single member
                // logs in, so Assert.Single on the result means exactly one activity was sent.
                return server.State.Households.SelectMany(h => h.Members).SelectMany(m => m.Activities).ToArray();
            }
        }

        [Fact]
        public async Task MovementProgramWorkoutRunsToItsEndAndIsShownCompletedOnTheWeek()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // Picks Week 1 and a workout and plays it. "media-end" ends the video, which leads
                // to completion. Then it saves, picks the "Just Right" feedback and submits.
                phone.Run(PhoneRun.LogInSingle, new[] { "tab ActiveATE", "tap MovementProgramsCard" }, AnswerStartQuestions,
                    new[] { "tap Week 1", "tap Marching on the Spot", "tap play", "media-end", "tap SAVE & CONTINUE", "tap Just Right", "tap SUBMIT" });

                Assert.Contains("EQUIPMENT", phone.Screens.First(s => s.StartsWith("tap Marching")));
                Assert.Contains("Lift your knees to hip height", phone.Screens.First(s => s.StartsWith("tap Marching")));
                // The playing screen names the video source it loaded.
                Assert.Contains("Source=https://media.dradalio.example/videos/march_sd.mp4", phone.Screens.First(s => s.StartsWith("tap play")));
                Assert.Contains("== WorkoutCompletionPage:", phone.Screens.First(s => s.StartsWith("media-end")));
                Assert.Contains("== MovementProgramWorkoutListPage:", phone.LastScreen);
                // Back on the week list, the workout carries the icon for the feedback chosen.
                Assert.Contains("JustRightSelected.svg", phone.LastScreen);

                var activity = Assert.Single(Activities(server));
                Assert.True(activity.Completed);
                Assert.Equal("Just Right", activity.ActivityResponse);
                using (var db = phone.OpenDatabase())
                {
                    // Locally the response is kept as an integer, and this run must leave exactly
                    // one row for the workout holding 2.
                    Assert.Equal(1, db.ExecuteScalar<int>("SELECT COUNT(*) FROM ActivityCompleted WHERE ActivityName = 'Marching on the Spot' AND ActivityResponse = 2"));
                }
            }
        }

        [Fact]
        public async Task EndingAWorkoutEarlySendsTheReasonAndMarksItNotCompleted()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // Tapping HeaderButton during play starts ending early. Yes confirms it, and the
                // last tap chooses the reason.
                phone.Run(PhoneRun.LogInSingle, new[] { "tab ActiveATE", "tap MovementProgramsCard" }, AnswerStartQuestions,
                    new[] { "tap Week 1", "tap Sit to Stand", "tap play", "tap HeaderButton", "tap Yes", "tap I didn't have the time to finish the workout." });

                Assert.Contains("== ImproveTrainingPage:", phone.Screens.First(s => s.StartsWith("tap Yes")));
                Assert.Contains("== MovementProgramWorkoutListPage:", phone.LastScreen);
                Assert.Contains("redx.svg", phone.LastScreen);
                var activity = Assert.Single(Activities(server));
                Assert.False(activity.Completed);
                // The chosen reason reaches the server as "No Time" with Completed false, and the
                // list shows redx.svg for the workout.
                Assert.Equal("No Time", activity.ActivityResponse);
            }
        }

        [Fact]
        public async Task MicrowaveMoveRunsAndReturnsToItsListFromTheStoredWorkouts()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle, new[] { "tab ActiveATE", "tap MicrowaveMovesCard" }, AnswerStartQuestions,
                    new[] { "tap Bench Push-ups", "tap play", "media-end", "tap SAVE & CONTINUE", "tap Too Easy", "tap SUBMIT", "back" });

                // The screen before last is the list after SUBMIT; the final "back" leads to the
                // ActiveATE home page.
                var list = phone.Screens[^2];
                Assert.Contains("== MovementProgramWorkoutPage:", phone.Screens.First(s => s.StartsWith("tap Bench Push-ups")));
                Assert.Contains("== MicrowaveMovesWorkoutListPage:", list);
                Assert.Contains("TooEasySelected.svg", list);
                Assert.Contains("Label: Mini Squats", list);
                Assert.Contains("== ActiveAteHomePage:", phone.LastScreen);
                var activity = Assert.Single(Activities(server));
                Assert.True(activity.Completed);
                Assert.Equal("Too Easy", activity.ActivityResponse);
                using (var db = phone.OpenDatabase())
                {
                    // The microwave list is built from workouts stored locally, five rows here.
                    Assert.Equal(5, db.ExecuteScalar<int>("SELECT COUNT(*) FROM MicrowaveMovesWorkout"));
                }
            }
        }

        [Fact]
        public async Task StretchCompletesWithoutTheFeedbackStep()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // After SAVE & CONTINUE a stretch goes straight back to its list with no feedback
                // step; "back" then leads home.
                phone.Run(PhoneRun.LogInSingle, new[] { "tab ActiveATE", "tap StretchesCard" }, AnswerStartQuestions,
                    new[] { "tap Cat-Cow", "tap play", "media-end", "tap SAVE & CONTINUE", "back" });

                Assert.Contains("== StretchesWorkoutListPage:", phone.Screens[^2]);
                Assert.Contains("Tick.svg", phone.Screens[^2]);
                Assert.Contains("== ActiveAteHomePage:", phone.LastScreen);
                var activity = Assert.Single(Activities(server));
                Assert.True(activity.Completed);
                // With no feedback step the server gets no response, only the completion.
                Assert.Null(activity.ActivityResponse);
            }
        }
    }
}
