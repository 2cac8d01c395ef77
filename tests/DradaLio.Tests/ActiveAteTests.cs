/*
 * Checks the ActiveATE hub by driving the phone app with script lines against a fresh local API
 * server. One test answers the start questions from the movement-program tile, then checks the
 * pages, the server's saved answers and the phone's database. The other test opens each hub tile
 * in turn.
 */
using System.Linq;
using System.Threading.Tasks;
using DradaLio.ApiServer;
using Xunit;

namespace DradaLio.Tests
{
    public class ActiveAteTests
    {
        /// <summary>The lines that accept the disclaimer and answer the four start questions.</summary>
        private static readonly string[] AnswerStartQuestions =
        {
            "answer OK", "tap DisclaimerCheckBox", "tap Continue",
            "tap I rarely exercise", "tap Next Question", "tap I enjoy it", "tap Next Question",
            "tap 20 minutes", "tap Next Question", "tap No", "tap Submit"
        };

        [Fact]
        public async Task NewMemberAnswersTheQuestionsAndLandsOnTheMovementProgram()
        {
            // Port 0 lets the system pick a free port, so servers for different tests do not
            // clash, and the phone is pointed at server.Url.
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // Run takes the groups of lines in order, so the start questions are answered
                // right after the tile is tapped. Each Screens entry begins with the line that
                // produced it, which the lookups below match on.
                phone.Run(PhoneRun.LogInSingle, new[] { "tab ActiveATE", "tap MovementProgramsCard" }, AnswerStartQuestions);

                var afterContinue = phone.Screens.First(s => s.StartsWith("tap Continue"));
                Assert.Contains("Before you start ActiveATE", phone.Screens.First(s => s.StartsWith("answer OK")));
                // Next Question stays disabled until an answer is picked; the screen after the
                // first pick shows it checked, with nothing disabled.
                Assert.Contains("Button: Next Question (disabled)", afterContinue);
                var afterAnswer = phone.Screens.First(s => s.StartsWith("tap I rarely exercise"));
                Assert.Contains("IsChecked=True", afterAnswer);
                Assert.DoesNotContain("(disabled)", afterAnswer);
                Assert.Contains("== MovementProgramPage:", phone.LastScreen);
                Assert.Contains("Label: Week 4", phone.LastScreen);

                lock (server.State.Sync)
                {
                    var member = server.State.Households.SelectMany(h => h.Members).Single(m => m.StartAnswers.Any());
                    // Sorted first, so the order in which the answers were saved does not matter.
                    Assert.Equal(new[] { "101", "201", "302", "401" }, member.StartAnswers.OrderBy(a => a).ToArray());
                    Assert.Equal(1, member.CurrentProgramID);
                }

                using (var db = phone.OpenDatabase())
                {
                    Assert.Equal(4, db.ExecuteScalar<int>("SELECT COUNT(*) FROM MovementProgramWeek"));
                    Assert.Equal(12, db.ExecuteScalar<int>("SELECT COUNT(*) FROM Workout"));
                    Assert.Equal(4, db.ExecuteScalar<int>("SELECT COUNT(*) FROM ActiveAteAnswer WHERE HasAnswerBeenChosen = 1 AND IsEndAnswer = 0"));
                }
            }
        }

        [Fact]
        public async Task HubTilesOpenTheirPagesLinksAndNotifications()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // The tapped tile's page opens once the start questions are submitted, so the
                // screen after Submit is the Microwave Moves list. FAQs and Lite Bites open web
                // links rather than pages.
                phone.Run(PhoneRun.LogInSingle, new[] { "tab ActiveATE", "tap MicrowaveMovesCard" }, AnswerStartQuestions,
                    new[] { "back", "tap StretchesCard", "back", "tap FAQsCard", "tap LiteBitesCard", "tap HeaderButton" });

                Assert.Contains("== MicrowaveMovesWorkoutListPage:", phone.Screens.First(s => s.StartsWith("tap Submit")));
                Assert.Contains("== StretchesWorkoutListPage:", phone.Screens.First(s => s.StartsWith("tap StretchesCard")));
                Assert.Contains("opened: https://www.mealplanner.example/jump-start-faqs/", phone.Screens.First(s => s.StartsWith("tap FAQsCard")));
                Assert.Contains("opened: https://www.mealplanner.example/blogs/", phone.Screens.First(s => s.StartsWith("tap LiteBitesCard")));
                Assert.Contains("== NotificationListPage:", phone.LastScreen);
            }
        }
    }
}
