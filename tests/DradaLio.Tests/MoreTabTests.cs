/*
 * Tests the More tab end to end. Each test starts an API server on loopback port 0 and runs the
 * phone app as a separate process through PhoneRun, feeding it scripted input lines. It then
 * checks the printed screens, the app's local SQLite database, its secure storage file and the
 * server's state. Reads and writes of that server state happen under server.State.Sync. Tests that
 * change data split the phone input into separate runs, so rows can be seeded between them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DradaLio.ApiServer;
using DradaLio.Models;
using HealthyHabit = DradaLio.Models.HealthyHabit;
using Xunit;

namespace DradaLio.Tests
{
    /// <summary>
    /// The More tab's jobs: profile, my profile, contact us, logout, healthy habits and the background week update.
    /// </summary>
    public class MoreTabTests
    {
        /// <summary>
        /// Steps that open the profile page after login; the params overload of Run flattens these
        /// groups into one input stream.
        /// </summary>
        private static readonly string[] OpenProfile = { "tab More", "tap Profile" };

        [Fact]
        public async Task ProfileShowsTheMemberAndTheDebugInfoOnTheVersion()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // LastScreen is the screen printed after the final tap, so the debug alert raised
                // by tapping the version label shows up there.
                phone.Run(PhoneRun.LogInSingle, OpenProfile, new[] { "tap VersionNumberLabel" });

                Assert.Contains("== ProfilePage:", phone.LastScreen);
                Assert.Contains("Label NameLabel: Sam Single", phone.LastScreen);
                Assert.Contains("Label EmailLabel: single@example.com", phone.LastScreen);
                Assert.Contains("Label VersionNumberLabel: Version: 1.0", phone.LastScreen);
                // The alert joins the version label text and the API address, so the address
                // printed must equal this test's own server URL.
                Assert.Contains("alert: DEBUG INFO | VERSION:Version: 1.0 \n API: " + server.Url, phone.LastScreen);
            }
        }

        [Fact]
        public async Task MyProfileResetsWeightTrackingAndTheActiveAteProgramAndSetsVideoQuality()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // Login runs on its own first, so the rows seeded below are in place before the
                // second run opens My profile.
                phone.Run(PhoneRun.LogInSingle);
                using (var db = phone.OpenDatabase())
                {
                    db.Insert(new WeightMeasurement { Id = "1001", Weight = 82.5m });
                    db.Execute("UPDATE ActiveAteAnswer SET HasAnswerBeenChosen = 1 WHERE MemberID = ?", 1001);
                }

                var member = server.State.Households.SelectMany(h => h.Members).Single(m => m.MemberID == 1001);
                // The member object belongs to server state, so edits go under the same Sync lock
                // used for the checks at the end.
                lock (server.State.Sync)
                {
                    member.WeightGoal = new WeightGoal { WeightKG = 82.5m, GoalWeightKG = 75m, SetOn = DateTime.Now };
                    member.WeightProgress.Add(new WeightEntry { When = DateTime.Now, WeightKG = 82.5m });
                    member.StartAnswers.Add("101");
                }

                // "show" prints the current screen. Screens[0] is the start screen, and each later
                // index is the screen after that many lines, so "tap My profile" is index 4.
                phone.Run("show", "tab More", "tap Profile", "tap My profile",
                    "tap Reset weight tracking", "answer Reset weight tracking",
                    "tap Reset ActiveATE Program", "answer Reset ActiveATE Tracking Program",
                    "tap Video Quality", "answer High", "tap Video Quality");

                // Index 4 is My profile before any reset, still showing the seeded 82.5 kg weight.
                Assert.Contains("Label: 82.5 kg", phone.Screens[4]);
                // The second Video Quality tap reopens the sheet, which now reports the choice
                // made by "answer High".
                Assert.Contains("action sheet: Current Video Quality = High", phone.LastScreen);
                Assert.DoesNotContain("Reset ActiveATE Program", phone.LastScreen);
                using (var db = phone.OpenDatabase())
                {
                    Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM WeightMeasurement"));
                    Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM ActiveAteAnswer WHERE HasAnswerBeenChosen = 1"));
                    // The reset clears chosen answers but keeps the question rows.
                    Assert.True(db.ExecuteScalar<int>("SELECT COUNT(*) FROM ActiveAteQuestion") > 0);
                }

                lock (server.State.Sync)
                {
                    Assert.Null(member.WeightGoal);
                    Assert.Empty(member.WeightProgress);
                    Assert.Empty(member.StartAnswers);
                }
            }
        }

        [Fact]
        public async Task ContactUsFromTheHomeCardOpensTheCallAndTheWebsite()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // The tel link is opened on an earlier screen, so it is checked in the whole
                // Output; the website is opened by the final tap.
                phone.Run(PhoneRun.LogInSingle, new[] { "tap Contact", "tap 13-00-00", "tap https://www.mealservice.example/contact-us.aspx" });

                Assert.Contains("== ContactUsPage: Contact Us ==", phone.LastScreen);
                Assert.Contains("opened: tel:13-00-00", phone.Output);
                Assert.Contains("opened: https://www.mealservice.example/contact-us.aspx", phone.LastScreen);
            }
        }

        [Fact]
        public async Task SignOutFromProfileClearsTheSavedLoginAndEndsTheServerSession()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle, OpenProfile, new[] { "tap Sign out", "answer Sign out" });

                Assert.Contains("== LoginPage: Login ==", phone.LastScreen);
                // Sign out must remove the saved login from the secure storage file in the phone's
                // data folder.
                Assert.DoesNotContain("single@example.com", File.ReadAllText(Path.Combine(phone.DataDirectory, "securestorage.json")));
                lock (server.State.Sync)
                {
                    Assert.DoesNotContain(server.State.Sessions.Values, s => s.MemberID == 1001);
                }
            }
        }

        [Fact]
        public async Task SignOutFromProfileEndsOnTheLoginPageWhenTheServerCannotBeReached()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // This overload sends the login and profile lines and waits until the screen after
                // the last of them is printed. It then stops the server and sends the sign-out
                // lines. Concat is needed because it takes one string array.
                phone.Run(PhoneRun.LogInSingle.Concat(OpenProfile).ToArray(), () => server.StopAsync().Wait(), new[] { "tap Sign out", "answer Sign out" });

                Assert.Contains("== LoginPage: Login ==", phone.LastScreen);
            }
        }

        /// <summary>
        /// Nothing in the app opens these two pages: the phone opens them by their registered names.
        /// </summary>
        [Fact]
        public async Task HealthyHabitsCardsOpenTheirLinksAndTermsShowTheServersText()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // The first seeded habit supplies both the card text to tap and the link to
                // expect.
                var habit = server.State.HealthyHabits.First();
                phone.Run(PhoneRun.LogInSingle, new[] { "navigate FormingHealthyHabitsPage", $"tap {habit.Description}", "back", "navigate TermsAndConditionsPage" });

                // Index is the login lines (3) plus 2, the screen printed right after the habit
                // tap.
                Assert.Contains($"opened: {habit.CardLink}", phone.Screens[PhoneRun.LogInSingle.Length + 2]);
                Assert.Contains("== TermsAndConditionsPage:", phone.LastScreen);
                // Tags are stripped from the server's HTML and only its first 30 characters are
                // expected, so the page must show the text without markup.
                Assert.Contains(System.Text.RegularExpressions.Regex.Replace(server.State.Disclaimers["TermsAndConditions"], "<[^>]+>", string.Empty).Substring(0, 30), phone.LastScreen);
            }
        }

        [Fact]
        public async Task RunWorkMarksEachMembersCurrentWeekAndFailsWithoutWeeks()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // With no movement-program weeks stored, the worker reports Failure.
                phone.Run(PhoneRun.LogInSingle, new[] { "run-work" });
                Assert.Contains("work BackgroundWeekUpdater: Failure", phone.Output);

                // Local midnight today, so week start times fall a whole number of days away.
                var today = DateTimeOffset.Now.Date;
                using (var db = phone.OpenDatabase())
                {
                    // Member 1001 is flagged on week 1 (nine days ago), but week 2 began two days
                    // ago. Member 1002 is flagged on week 2, which starts tomorrow. The expected
                    // current weeks are Id 2 and Id 3.
                    db.Insert(new MovementProgramWeek { Id = 1, MemberId = 1001, WeekNumber = 1, TimeStamp = today.AddDays(-9), IsCurrentWeek = true });
                    db.Insert(new MovementProgramWeek { Id = 2, MemberId = 1001, WeekNumber = 2, TimeStamp = today.AddDays(-2) });
                    db.Insert(new MovementProgramWeek { Id = 3, MemberId = 1002, WeekNumber = 1, TimeStamp = today.AddDays(-6) });
                    db.Insert(new MovementProgramWeek { Id = 4, MemberId = 1002, WeekNumber = 2, TimeStamp = today.AddDays(1), IsCurrentWeek = true });
                }

                phone.Run("run-work");

                Assert.Contains("work BackgroundWeekUpdater: Success", phone.Output);
                using (var db = phone.OpenDatabase())
                {
                    // ToList runs the Where as SQL before the projection is done in memory.
                    var current = db.Table<MovementProgramWeek>().Where(w => w.IsCurrentWeek).ToList().Select(w => w.Id);
                    // Sorting makes the check independent of row order.
                    Assert.Equal(new[] { 2, 3 }, current.OrderBy(id => id));
                }
            }
        }
    }
}
