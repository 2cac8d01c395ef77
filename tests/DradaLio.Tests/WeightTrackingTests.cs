/*
 * Drives weight tracking in the phone process against an in-process API server started on a free
 * loopback port, then checks the printed screens, the app's local SQLite database and the server's
 * member state. Each test logs in the single-member household, opens Tracking then Weight, and
 * goes on into the setup wizard, results, weigh-ins or the gallery. Screens after the first begin
 * with the line that produced them, so a test finds the screen it needs by that line's text.
 * Server state is read under its Sync lock, and member 1001's ID also keys the local rows.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DradaLio.ApiServer;
using Xunit;

namespace DradaLio.Tests
{
    /// <summary>
    /// Weight tracking from the Tracking tab: the hub, the setup wizard, results, weigh-ins and the
    /// progress gallery.
    /// </summary>
    public class WeightTrackingTests
    {
        /// <summary>
        /// Switches to the Tracking tab, then taps the Weight entry on it.
        /// </summary>
        private static readonly string[] OpenWeightTracking = { "tab Tracking", "tap Tracking Weight" };

        /// <summary>The wizard with its default answers, from the start page to the photos step.</summary>
        private static readonly string[] WizardToPhotos =
        {
            "tap Get started", "tap Next", "tap Next", "set YearOfBirthTextBox 1980", "tap Next", "tap Next", "tap Next", "tap Next"
        };

        /// <summary>
        /// Writes only the name, as text, into a .jpg in the temp folder. The same name always
        /// gives the same path, so an assertion can call Photo again to get the path the app was
        /// given. The tests compare paths, not image contents.
        /// </summary>
        private static string Photo(string name)
        {
            var path = Path.Combine(Path.GetTempPath(), "dradalio-" + name + ".jpg");
            File.WriteAllText(path, name);
            return path;
        }

        /// <summary>
        /// Searches members across all households, and Single throws unless exactly one has ID
        /// 1001.
        /// </summary>
        private static Member Single(ApiServerHost server) => server.State.Households.SelectMany(h => h.Members).Single(m => m.MemberID == 1001);

        [Fact]
        public async Task TrackingHubCountsUnreadNotificationsAndOpensSetupWithoutAGoal()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle, OpenWeightTracking);

                // The screen before last is the one after "tab Tracking", before Weight is tapped;
                // its header must count two unread notifications.
                Assert.Contains("Button HeaderButton: Notifications (2)", phone.Screens[phone.Screens.Length - 2]);
                Assert.Contains("== WeightLossTrackingStartPageView:", phone.LastScreen);
            }
        }

        [Fact]
        public async Task SetupWizardShowsTheUnderAgeDisclaimerStoresEachStepAndSendsTheGoal()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // The year is set twice: 2015 brings up the under-age disclaimer, and 1980 clears
                // it. The picks move height from 170 to 180 cm, weight from 80.0 to 90.5 kg and
                // waist from 80 to 95 cm. Each photo line hands the phone a file before Front or
                // Side is tapped and the camera prompt answered.
                phone.Run(PhoneRun.LogInSingle, OpenWeightTracking, new[]
                {
                    "tap Get started", "pick 170 cm 180 cm", "tap Next", "pick 80.0 kg 90.5 kg", "tap Next",
                    "set YearOfBirthTextBox 2015", "set YearOfBirthTextBox 1980", "pick Select your gender Female", "tap Next",
                    "tap Next", "pick GoalWeightPicker 75 kg", "tap Next", "pick 80 cm 95 cm", "tap Next",
                    "photo " + Photo("front"), "tap Front", "answer Camera", "photo " + Photo("side"), "tap Side", "answer Camera", "tap Next"
                });

                // Filters, in order, the screens that follow each year entry, so [0] follows 2015
                // and [1] follows 1980.
                var yearScreens = phone.Screens.Where(s => s.StartsWith("set YearOfBirthTextBox")).ToArray();
                Assert.Contains("Label UnderAgeDisclaimer:", yearScreens[0]);
                Assert.DoesNotContain("UnderAgeDisclaimer", yearScreens[1]);
                Assert.Contains(phone.Screens, s => s.Contains("== WeightLossBmiPage:"));
                Assert.Contains("== WeightLossResultsPage:", phone.LastScreen);

                using (var db = phone.OpenDatabase())
                {
                    // The local rows are keyed by the member ID as text. The two photo rows are
                    // front and side.
                    Assert.Equal(1980, db.ExecuteScalar<int>("select YearOfBirth from BirthDetail where Id = '1001'"));
                    Assert.Equal(2, db.ExecuteScalar<int>("select count(*) from PhotoDetail where Id = '1001'"));
                }

                lock (server.State.Sync)
                {
                    var goal = Single(server).WeightGoal;
                    // Compares in one tuple all six goal fields the server received: 180 cm, 90.5
                    // kg, 1980, Female, 95 cm waist and a 75 kg goal.
                    Assert.Equal((180, 90.5m, 1980, "Female", 95, 75m), (goal.HeightCM, goal.WeightKG, goal.BirthYear, goal.Sex, goal.WaistCM, goal.GoalWeightKG));
                }
            }
        }

        [Fact]
        public async Task ResultsShowTheStoredFiguresAndChangingTheGoalUpdatesThem()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // WizardToPhotos keeps every default except the year. Skip passes over the photos
                // to the results, and the goal is then changed to 70 kg.
                phone.Run(PhoneRun.LogInSingle, OpenWeightTracking, WizardToPhotos, new[] { "tap Skip", "tap ChangeGoalButton", "pick GoalWeightPicker 70 kg", "tap Next" });

                var results = phone.Screens.First(s => s.StartsWith("tap Skip"));
                // With the defaults the goal and start weights are both 80.0kg. BMI is 80 / 1.70²
                // ≈ 27.68, shown as 27.7, and the waist is 80cm.
                Assert.Contains("Label: Goal weight\n  Label: 80.0kg\n  Label: Start weight\n  Label: 80.0kg", results);
                Assert.Contains("Label: BMI\n  Label: 27.7", results);
                Assert.Contains("Label: Waist\n  Label: 80cm", results);
                Assert.Contains("== WeightLossGoalWeightPage:", phone.Screens.First(s => s.StartsWith("tap ChangeGoalButton")));
                Assert.Contains("== WeightLossResultsPage:", phone.LastScreen);
                Assert.Contains("Label: Goal weight\n  Label: 70.0kg", phone.LastScreen);
            }
        }

        [Fact]
        public async Task WeighInSendsTheNoteAndTheSummaryShowsTheServersAssessment()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // Two weigh-ins. The first goes from 80.0 to 78.0 kg with a note. The second
                // returns to the tracker and goes from 78.0 to 77.5 kg with nothing typed in the
                // notes.
                phone.Run(PhoneRun.LogInSingle, OpenWeightTracking, WizardToPhotos, new[]
                {
                    "tap Skip", "tap WeightTrackerTitleAndToggle", "tap Update", "pick 80.0 kg 78.0 kg", "type NotesEditor Feeling lighter", "tap Submit Update",
                    "tap Back to Weight Tracker", "tap WeightTrackerTitleAndToggle", "tap Update", "pick 78.0 kg 77.5 kg", "tap Submit Update"
                });

                Assert.Contains("== WeightLossResultsSummaryPage:", phone.LastScreen);
                lock (server.State.Sync)
                {
                    var entries = Single(server).WeightProgress;
                    // The last two server entries are the two weigh-ins in order. The one with no
                    // note arrives as an empty string.
                    Assert.Equal((78m, "Feeling lighter"), (entries[^2].WeightKG, entries[^2].Notes));
                    Assert.Equal((77.5m, ""), (entries[^1].WeightKG, entries[^1].Notes));
                    // The summary page must show the progress message the server stored for the
                    // latest entry.
                    Assert.Contains(entries[^1].ProgressMessage, phone.LastScreen);
                }

                using (var db = phone.OpenDatabase())
                {
                    // Both weigh-ins are also kept locally for member 1001.
                    Assert.Equal(2, db.ExecuteScalar<int>("select count(*) from WeightLossProgressDetail where Id = '1001'"));
                }
            }
        }

        [Fact]
        public async Task ProgressGalleryShowsItsEmptyMessageThenTheDaysWeightWaistAndPhotos()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // The gallery is opened first, while no photos exist, to show its empty message.
                // After the wizard takes both photos, "tab More" returns to that tab, and its
                // screen is the last one the asserts read.
                phone.Run(PhoneRun.LogInSingle, new[] { "tab More", "tap Profile", "tap My profile", "tap Progress gallery" }, OpenWeightTracking, WizardToPhotos, new[]
                {
                    "photo " + Photo("front"), "tap Front", "answer Camera", "photo " + Photo("side"), "tap Side", "answer Camera", "tap Next", "tab More"
                });

                Assert.Contains("Label NoPhotosTakenLabel: You have not taken any progress photos yet.", phone.Screens.First(s => s.StartsWith("tap Progress gallery")));
                Assert.DoesNotContain("NoPhotosTakenLabel", phone.LastScreen);
                Assert.Contains("Image FrontPhotoImage: " + Photo("front"), phone.LastScreen);
                Assert.Contains("Image SidePhotoImage: " + Photo("side"), phone.LastScreen);
                // Weight and waist are the wizard defaults, 80 kg and 80 cm. The deeper indent
                // marks labels nested one level further in.
                Assert.Contains("Label: WEIGHT: 80kg\n    Label: WAIST: 80cm", phone.LastScreen);
            }
        }
    }
}
