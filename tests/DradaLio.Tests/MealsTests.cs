/*
 * End-to-end tests of My Menu and the dinner options: browsing days, marking meals eaten, rating
 * dinners and ordering. Each test starts its own API server on a free local port and a phone run
 * against it. Some tests first change the server's classic plan under its Sync lock, so the app's
 * screens can be compared with values read back from the same state. BreakfastOn and DayLetter
 * work out the expected text from today's date, so the tests hold on any day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DradaLio.ApiServer;
using Xunit;

namespace DradaLio.Tests
{
    public class MealsTests
    {
        /// <summary>
        /// Opens the dinner options from the My Menu tab.
        /// </summary>
        private static readonly string[] OpenDinnerOptions = { "tab My Menu", "tap View" };

        /// <summary>The day strip's letter for a date, as MyMealsPageViewModel writes it.</summary>
        private static string DayLetter(DateTime date)
        {
            // With English day names, Wednesday gives "Wed" and so "W", and Tuesday gives "Tue"
            // and so "Tu"; only Mon, Wed and Fri shorten to one letter.
            var day = date.ToString("ddd");
            return day == "Mon" || day == "Wed" || day == "Fri" ? day.Substring(0, 1) : day.Substring(0, 2);
        }

        /// <summary>
        /// Looks up the classic plan's entry for the date's weekday name, such as "Monday", and
        /// returns the title of its breakfast meal; First throws if either is missing.
        /// </summary>
        private static string BreakfastOn(ApiServerHost server, DateTime date)
        {
            lock (server.State.Sync)
            {
                var id = server.State.Plans["classic"].First(p => p.Day == date.DayOfWeek.ToString()).Breakfast;
                return server.State.Meals.First(m => m.MealID == id).Title;
            }
        }

        /// <summary>
        /// Takes the last matching screen, so a line given twice yields its latest screen.
        /// </summary>
        private static string Screen(PhoneRun phone, string line) => phone.Screens.Last(s => s.StartsWith(line));

        [Fact]
        public async Task MyMenuBrowsesDaysShowsNoDeliveryAndRefreshes()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                var today = DateTime.Today;
                lock (server.State.Sync)
                {
                    // Emptying every day's pools keeps pool meals out of the day screens.
                    server.State.Plans["classic"].ForEach(p => p.Pools.Clear());
                }

                var breakfastToday = BreakfastOn(server, today);
                // Taps tomorrow, yesterday and back to today, then collapses the day strip.
                var lines = PhoneRun.LogInSingle.Concat(new[] { "tab My Menu", $"tap {DayLetter(today.AddDays(1))}", $"tap {DayLetter(today.AddDays(-1))}", $"tap {DayLetter(today)}", "tap CurrentDayTitleAndToggleArrow" }).ToArray();
                // The breakfast change is made on the server after the screens are shown, so only
                // the refresh can pick it up.
                phone.Run(lines, () =>
                {
                    lock (server.State.Sync)
                    {
                        server.State.Plans["classic"].First(p => p.Day == today.DayOfWeek.ToString()).Breakfast = 104;
                    }
                }, new[] { "tap RefreshButton" });

                // Opening My Menu shows today's breakfast as the plan has it.
                Assert.Contains(breakfastToday, Screen(phone, "tab My Menu"));
                Assert.Contains("Label CurrentDayTitle: Tomorrow", Screen(phone, $"tap {DayLetter(today.AddDays(1))}"));
                Assert.Contains(BreakfastOn(server, today.AddDays(1)), Screen(phone, $"tap {DayLetter(today.AddDays(1))}"));
                Assert.Contains("You have no meals delivered for this day.", Screen(phone, $"tap {DayLetter(today.AddDays(-1))}"));
                // Once collapsed, the day selector is gone from the screen.
                Assert.DoesNotContain("MyMealsDaySelectorCollectionView", Screen(phone, "tap CurrentDayTitleAndToggleArrow"));
                // Banana Bread appears only on the screen after the refresh, not before it.
                Assert.DoesNotContain("Banana Bread", Screen(phone, "tap CurrentDayTitleAndToggleArrow"));
                Assert.Contains("Banana Bread", phone.LastScreen);
            }
        }

        [Fact]
        public async Task EatenMarkIsUndoneAndChosenDinnerShowsOnMyMenu()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // Marks a meal had, then undoes it from the meals-had list, then selects a dinner.
                phone.Run(PhoneRun.LogInSingle, OpenDinnerOptions, new[] { "tap Meal Had", "tap Meals had", "tap Undo", "tap Select meal" });

                Assert.Contains("Button: Undo", Screen(phone, "tap Meals had"));
                Assert.DoesNotContain("Button: Undo", Screen(phone, "tap Undo"));
                Assert.Contains("Button: Swap", phone.LastScreen);
                using (var db = phone.OpenDatabase())
                {
                    // Exactly one pool meal stays marked had, dated today at midnight in the
                    // stored text form.
                    var had = Assert.Single(db.Query<Models.FoodInfoPoolMeal>("SELECT * FROM FoodInfoPoolMeal WHERE MealHad = 1"));
                    Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd") + "T00:00:00", had.MealHadDate);
                    Assert.Null(had.AlreadyEatenDate);
                    Assert.Contains($"Label: {had.MealsName}", phone.LastScreen);
                }
            }
        }

        [Fact]
        public async Task RatedDinnerReachesServerAndShowsAsRated()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // My Menu shows the pools of the newest delivered day, so every day has desserts whatever today is.
                lock (server.State.Sync)
                {
                    // Giving every day a dessert pool keeps the test independent of which day was
                    // delivered last.
                    server.State.Plans["classic"].ForEach(p => p.Pools["Dessert"] = new List<int> { 501 });
                }

                // Rates one dinner 8, swaps it, then rates the new one 6.
                phone.Run(PhoneRun.LogInSingle, OpenDinnerOptions, new[] { "tap Select meal", "tap RateSelectedDinnerButton", "set MealRatingRangeSlider 8", "tap Rate Meal", "show", "show", "show", "show", "show",
                    "tap Swap", "tap RateSelectedDinnerButton", "set MealRatingRangeSlider 6", "tap Rate Meal", "show", "show", "show", "show", "show" });

                Assert.Contains("Thanks for your rating!", Screen(phone, "tap Rate Meal"));
                Assert.Contains("Label: Desserts", Screen(phone, "tab My Menu"));
                Assert.Contains("Image: WhatsFor_Desserts.jpg", Screen(phone, "tab My Menu"));
                // The screen just before "tap Swap" is the one My Menu showed after the first
                // rating.
                var myMenu = phone.Screens[Array.FindIndex(phone.Screens, s => s.StartsWith("tap Swap")) - 1];
                Assert.Contains("== MyMealsPage:", myMenu);
                // A rated dinner's button shows its score and can't be pressed again.
                Assert.Contains("Button RateSelectedDinnerButton: Rated: 8/10 (disabled)", myMenu);
                Assert.Contains("== MyMealsOptionsPage:", phone.LastScreen);
                Assert.Contains("Button RateSelectedDinnerButton: Rated: 6/10 (disabled)", phone.LastScreen);
                using (var db = phone.OpenDatabase())
                {
                    // Sorting by rating, highest first, gives 8 then 6 to match the order of the
                    // ratings given.
                    var ratings = db.Query<Models.MealRating>("SELECT * FROM MealRating ORDER BY Rating DESC");
                    Assert.Equal(new int?[] { 8, 6 }, ratings.Select(r => r.Rating));
                    lock (server.State.Sync)
                    {
                        var member = server.State.AllMembers.First(m => m.MemberID == 1001);
                        // The server's member 1001 must hold the same rating for each meal id the
                        // phone stored.
                        Assert.Equal(new[] { 8, 6 }, ratings.Select(r => member.Ratings[r.MealId]));
                    }
                }
            }
        }

        [Fact]
        public async Task OrderNowOpensOrderingSiteWithTokenOrWarnsOffline()
        {
            await using (var server = await ApiServerHost.StartAsync("http://127.0.0.1:0"))
            using (var phone = new PhoneRun(server.Url))
            {
                // Order Now is tapped from home and from More while online, then once more after
                // the network goes off.
                phone.Run(PhoneRun.LogInSingle, new[] { "tap Order Now", "tab More", "tap Order Now", "tap ThisCard", "network off", "tap ThisCard" });

                lock (server.State.Sync)
                {
                    // The two online taps each add one ordering token; the offline tap adds none.
                    Assert.Equal(2, server.State.OrderingTokens.Count);
                    foreach (var token in server.State.OrderingTokens.Keys)
                    {
                        // Every token must appear in an opened ordering link.
                        Assert.Contains($"opened: https://test.order.mealservice.example/login?authenticationToken={token}", phone.Output);
                    }
                }

                // The offline tap ends on the offline alert.
                Assert.Contains("alert: Offline mode", phone.LastScreen);
            }
        }
    }
}
