/*
 * Drives the phone app through start-up, login, the household PIN and the home tabs against a
 * fresh local API server, checking the screens it records, the server's state and the phone's
 * database. Each Run fills Screens afresh with one screen per script line, so indices count from
 * the first line of that Run. A later Run keeps the data an earlier one left, such as a saved
 * login.
 */
using System.Linq;
using System.Threading.Tasks;
using DradaLio.ApiServer;
using Xunit;

namespace DradaLio.Tests
{
    /// <summary>
    /// Start-up, login, household PIN and the home screen, worked through the phone against the API server.
    /// </summary>
    public class LoginAndHomeTests
    {
        [Fact]
        public async Task StartWithASavedLoginLogsInByItself()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle);
                // This Run has no login lines, so reaching HomePage with Sam's greeting shows the
                // saved login was used.
                phone.Run("show");

                Assert.Contains("== HomePage:", phone.Screens[0]);
                Assert.Contains("Label GreetingLabel: Hi, Sam!", phone.Screens[0]);
            }
        }

        [Fact]
        public async Task SavedLoginThatNoLongerWorksIsShownAndForgotten()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle);
                // Changing the password on the server makes the saved login fail on the next
                // start.
                lock (server.State.Sync)
                {
                    server.State.Households.First(h => h.Login == "single@example.com").Password = "changed";
                }

                // The automatic login's failure alert is answered. The next start then shows the
                // login page with no alert, so the saved login is gone.
                phone.Run("answer OK");
                Assert.Contains("alert: " + Resources.Strings.LoginFailedAutomaticTitle, phone.Screens[0]);

                phone.Run("show");
                Assert.Contains("== LoginPage: Login ==", phone.Screens[0]);
                Assert.DoesNotContain("alert:", phone.Screens[0]);
            }
        }

        [Fact]
        public async Task LoginStoresTheProfileAndSyncsBeforeHome()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle);

                Assert.Contains("== HomePage:", phone.LastScreen);
                using (var db = phone.OpenDatabase())
                {
                    // Login saves the profile, and before HomePage shows it also saves the synced
                    // food days, both the start and end ActiveATE questions, and the healthy
                    // habits.
                    Assert.Equal("single@example.com", db.ExecuteScalar<string>("select MemberLogin from UserProfile"));
                    Assert.True(db.ExecuteScalar<int>("select count(*) from FoodInfoDay") > 0);
                    Assert.True(db.ExecuteScalar<int>("select count(*) from ActiveAteQuestion where IsEndQuestion = 0") > 0);
                    Assert.True(db.ExecuteScalar<int>("select count(*) from ActiveAteQuestion where IsEndQuestion = 1") > 0);
                    Assert.True(db.ExecuteScalar<int>("select count(*) from HealthyHabit") > 0);
                }
            }
        }

        [Fact]
        public async Task WrongPasswordShowsTheServersMessage()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run("type UserNameInput single@example.com", "type PasswordInput wrong", "tap LoginButton", "answer OK");

                // Screens[3] belongs to answer OK, whose screen records the alert it answered
                // together with the server's message.
                Assert.Contains("alert: Login failed | Your user name or password is incorrect.", phone.Screens[3]);
                Assert.Contains("Button LoginButton: Log in (disabled)", phone.LastScreen);
            }
        }

        [Fact]
        public async Task HouseholdMemberCreatesAPinAndLandsOnHome()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // After Alex and then Jo are tapped, the PIN page welcomes Jo. The PIN is typed
                // twice, first on the Welcome page and then on Confirm Pin, and the server keeps
                // it.
                phone.Run(PhoneRun.LogInFamily, new[] { "tap Alex Family", "tap Jo Family", "tap Continue", "type Entry 2468", "type Entry 2468", "tap CONTINUE" });

                Assert.Contains("== ExtendedLoginPinPage: Welcome, Jo Family ==", phone.Screens[6]);
                Assert.Contains("== ExtendedLoginPinPage: Confirm Pin ==", phone.Screens[7]);
                Assert.Contains("== HomePage:", phone.LastScreen);
                Assert.Contains("Label GreetingLabel: Hi, Jo!", phone.LastScreen);
                lock (server.State.Sync)
                {
                    Assert.Equal("2468", server.State.Households.SelectMany(h => h.Members).First(m => m.Name == "Jo Family").Pin);
                }
            }
        }

        [Fact]
        public async Task WrongPinShowsTheServersMessageUnderTheField()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // After one wrong entry and CONTINUE, the server's message appears as a label and
                // the PIN page stays.
                phone.Run(PhoneRun.LogInFamily, new[] { "tap Alex Family", "tap Continue", "type Entry 9999", "tap CONTINUE" });

                Assert.Contains("== ExtendedLoginPinPage:", phone.LastScreen);
                Assert.Contains("Label: The PIN you entered is incorrect.", phone.LastScreen);
            }
        }

        [Fact]
        public async Task HomeShowsTheWelcomeOnceItsCardsAndEveryTab()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // GoToHomeLink is on the screen before it is tapped and gone after it, and the
                // profile then records HasSeenWelcome.
                phone.Run(PhoneRun.LogInSingle, new[] { "tap GoToHomeLink", "tap My Menu", "tab ActiveATE", "tab Tracking", "tab More", "tab Home", "tap Contact" });

                Assert.Contains("Label GoToHomeLink: Go to home", phone.Screens[3]);
                Assert.DoesNotContain("Label GoToHomeLink", phone.Screens[4]);
                // Screens[5] to [8] follow the My Menu card and each tab in turn; More opens the
                // MoreTabs page.
                Assert.Contains("== MyMealsPage:", phone.Screens[5]);
                Assert.Contains("== ActiveAteHomePage:", phone.Screens[6]);
                Assert.Contains("== TrackingHomePage:", phone.Screens[7]);
                Assert.Contains("== MoreTabs: More ==", phone.Screens[8]);
                Assert.Contains("== ContactUsPage:", phone.LastScreen);
                using (var db = phone.OpenDatabase())
                {
                    Assert.True(db.ExecuteScalar<bool>("select HasSeenWelcome from UserProfile"));
                }
            }
        }
    }
}
