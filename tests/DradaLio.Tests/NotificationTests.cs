/*
 * Checks notifications in the phone app against a fresh local API server. The tests cover reading
 * and sharing a notification from the bell, registering a push token and opening a pushed message.
 * They also check how later fetches and a pull-to-refresh bring new notifications and read flags.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DradaLio.ApiServer;
using Xunit;

namespace DradaLio.Tests
{
    public class NotificationTests
    {
        [Fact]
        public async Task MemberReadsAndSharesAServerNotificationFromTheBell()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                lock (server.State.Sync)
                {
                    // Notification 1 is dated yesterday at 14:05 local time, so the list and the
                    // message page can be checked for that time.
                    Sam(server).Notifications.Single(n => n.Id == 1).When = DateTime.Today.AddDays(-1).AddHours(14).AddMinutes(5);
                }

                phone.Run(PhoneRun.LogInSingle, new[] { "tap HeaderButton", "tap Delivery today", "tap ShareButton", "back", "back" });

                // The bell counts unread notifications: 2 after login, then 1 once Delivery today
                // has been opened and the two backs return home.
                Assert.Contains("Button HeaderButton: Notifications (2)", phone.Screens[3]);
                var list = phone.Screens[4];
                Assert.Contains("== NotificationListPage: Your Messages ==", list);
                Assert.Contains("Label: Delivery today", list);
                Assert.Contains("Label: 14:05", list);
                Assert.Contains("Label: 14:05", phone.Screens[5]);
                Assert.Contains("Label: New menu", list);
                Assert.Contains("Label: Weigh-in due", list);
                Assert.Contains("== NotificationMessagePage:", phone.Screens[5]);
                Assert.Contains("Label: Your meals arrive today between 2pm and 6pm. Please keep the chiller bag handy.", phone.Screens[5]);
                Assert.Contains("shared: Your meals arrive today between 2pm and 6pm.", phone.Screens[6]);
                Assert.Contains("== NotificationListPage:", phone.Screens[7]);
                Assert.Contains("== HomePage:", phone.LastScreen);
                Assert.Contains("Button HeaderButton: Notifications (1)", phone.LastScreen);
                lock (server.State.Sync)
                {
                    // Opening the message marks it read on the server as well as in the phone's
                    // Notification table, which holds all three of member 1001's notifications.
                    Assert.True(Sam(server).Notifications.Single(n => n.Id == 1).Read);
                }

                using (var db = phone.OpenDatabase())
                {
                    Assert.Equal(1, db.ExecuteScalar<int>("select IsRead from Notification where NotificationId = 1"));
                    Assert.Equal(3, db.ExecuteScalar<int>("select count(*) from Notification where MemberId = 1001"));
                }
            }
        }

        [Fact]
        public async Task PushTokenIsRegisteredAndATappedMessageOpensTheList()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // The token line comes before login. The output then names the hub and lists the
                // tags, including member-1001 and office-3.
                phone.Run(new[] { "token fcm-token-1" }, PhoneRun.LogInSingle,
                    new[] { "show", "registrations", "push Delivery | Your meals are on the way", "open-notification", "tap BackButton" });

                Assert.Contains("hub dradalio-hub: ", phone.Output);
                Assert.Contains("[default, member-1001, office-3]", phone.Output);
                // push delivers a message while the app runs, and open-notification opens the
                // notification list; the back button then returns home.
                Assert.Contains("notification: Delivery | Your meals are on the way", phone.Screens[7]);
                Assert.Contains("== NotificationListPage: Your Messages ==", phone.Screens[8]);
                Assert.Contains("Label: Delivery today", phone.Screens[8]);
                Assert.Contains("== HomePage:", phone.LastScreen);
                // The token is kept in securestorage.json in the phone's data directory.
                Assert.Contains("\"NotificationToken\":\"fcm-token-1\"", File.ReadAllText(Path.Combine(phone.DataDirectory, "securestorage.json")));
            }
        }

        [Fact]
        public async Task LaterFetchesBringNewNotificationsAndAPullBringsReadFlags()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle);
                // After login, the server marks notification 2 read and adds notification 4, which
                // the phone has not yet seen.
                lock (server.State.Sync)
                {
                    Sam(server).Notifications.Single(n => n.Id == 2).Read = true;
                    Sam(server).Notifications.Add(new Notification { Id = 4, When = DateTime.Now, Title = "Fresh news", Message = "Just sent." });
                }

                phone.Run("tap HeaderButton", "pull NotificationCollectionView", "back");

                // A later fetch brings notification 4 but not notification 2's read flag, so the
                // bell reads 3. Pulling the list brings the flag, and the count drops to 2.
                Assert.Contains("Button HeaderButton: Notifications (3)", phone.Screens[0]);
                Assert.Contains("Label: Fresh news", phone.Screens[1]);
                Assert.Contains("Button HeaderButton: Notifications (2)", phone.LastScreen);
                using (var db = phone.OpenDatabase())
                {
                    Assert.Equal(1, db.ExecuteScalar<int>("select IsRead from Notification where NotificationId = 2"));
                }
            }
        }

        /// <summary>
        /// Finds member 1001 across all households; Single throws unless exactly one member has
        /// that ID.
        /// </summary>
        private static Member Sam(ApiServerHost server) => server.State.Households.SelectMany(h => h.Members).Single(m => m.MemberID == 1001);
    }
}
