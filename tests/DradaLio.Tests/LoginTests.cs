using System.Threading.Tasks;
using DradaLio.ApiServer;
using Xunit;

namespace DradaLio.Tests
{
    public class LoginTests
    {
        [Fact]
        public async Task SingleMemberLogsInAndLandsOnHome()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                phone.Run(PhoneRun.LogInSingle);

                Assert.Contains("== HomePage:", phone.LastScreen);
                Assert.Contains("Label GreetingLabel: Hi, Sam!", phone.LastScreen);
            }
        }
    }
}
