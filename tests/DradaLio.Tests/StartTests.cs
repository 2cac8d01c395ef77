/*
 * Points the phone at a loopback port where nothing listens, then types a user name and password,
 * answers the alert with OK and turns the network off. The first screen must already show the
 * login page and the offline alert. The last screen must keep what was typed, mask the password,
 * disable the login button and show no online notice.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace DradaLio.Tests
{
    public class StartTests
    {
        [Fact]
        public void PhoneStartShowsLoginPageAndTakesTheOfflinePathWithoutServer()
        {
            // Binding to port 0 lets the system pick a free port. The number is read and the
            // listener stopped, so connections to that port are refused and the app can reach no
            // server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (var phone = new PhoneRun($"http://127.0.0.1:{closedPort}"))
            {
                phone.Run("type UserNameInput someone@example.com", "type PasswordInput secret", "answer OK", "network off");

                var start = phone.Screens[0];
                Assert.Contains("== LoginPage: Login ==", start);
                Assert.Contains("Entry UserNameInput", start);
                Assert.Contains("Entry PasswordInput", start);
                Assert.Contains("Button LoginButton: Log in", start);
                Assert.Contains("Label VersionNumberLabel: Version: 1.0", start);
                Assert.Contains("alert: Offline mode", start);
                Assert.Contains("Entry UserNameInput: someone@example.com", phone.LastScreen);
                // Six bullets, one for each character of "secret".
                Assert.Contains("Entry PasswordInput: ••••••", phone.LastScreen);
                Assert.Contains("Button LoginButton: Log in (disabled)", phone.LastScreen);
                Assert.Contains("alert: Offline mode", phone.LastScreen);
                Assert.DoesNotContain("Online mode", phone.LastScreen);
            }
        }
    }
}
