// Stand-in for the DradaLio app's backend: hosts every route of IApiRestClient on loopback.
// All routes are POST with a JSON body read case-insensitively; every answer is HTTP 200 with a
// camelCase JSON object carrying hostRelease, returnCode and a non-null showMessage.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace DradaLio.ApiServer
{
    public sealed class ApiServerHost : IAsyncDisposable
    {
        public const string DefaultUrl = "http://127.0.0.1:5057";
        private static readonly JsonSerializerOptions _json = new JsonSerializerOptions(JsonSerializerDefaults.Web) {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver()
        };
        private readonly WebApplication _app;

        private ApiServerHost(WebApplication app, ServerState state, string url)
        {
            _app = app;
            State = state;
            Url = url;
        }

        /// <summary>The live state; lock State.Sync while reading or changing it.</summary>
        public ServerState State { get; }

        public string Url { get; }

        /// <param name="url">Loopback address to listen on; null reads ApiBaseUrl from 002_DradaLioDroid/Assets/appsettings.json.</param>
        /// <param name="seedPath">Seed file; null uses seed.json beside the assembly (or in stubs/ApiServer).</param>
        public static async Task<ApiServerHost> StartAsync(string url = null, string seedPath = null)
        {
            url ??= UrlFromAppSettings() ?? DefaultUrl;
            var uri = new Uri(url);
            if (!uri.IsLoopback)
            {
                throw new ArgumentException("The API server listens on loopback only: " + url);
            }
            var state = ServerState.Load(seedPath ?? FindSeed());
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(uri.GetLeftPart(UriPartial.Authority));
            var app = builder.Build();
            new Routes(state).Map(app);
            await app.StartAsync();
            var bound = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses.FirstOrDefault();
            return new ApiServerHost(app, state, bound ?? uri.GetLeftPart(UriPartial.Authority));
        }

        /// <summary>Completes when the host stops (StopAsync, Ctrl+C or SIGTERM).</summary>
        public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

        public async Task StopAsync()
        {
            await _app.StopAsync();
        }

        public async ValueTask DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }

        private static IEnumerable<string> Ancestors()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    yield return dir.FullName;
                }
            }
        }

        private static string UrlFromAppSettings()
        {
            var file = Ancestors().Select(d => Path.Combine(d, "002_DradaLioDroid", "Assets", "appsettings.json")).FirstOrDefault(File.Exists);
            if (file == null)
            {
                return null;
            }
            try
            {
                var node = JsonNode.Parse(File.ReadAllText(file), new JsonNodeOptions { PropertyNameCaseInsensitive = true });
                var url = node?["ApiBaseUrl"]?.GetValue<string>();
                return string.IsNullOrWhiteSpace(url) ? null : url.Trim();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string FindSeed()
        {
            var beside = Path.Combine(AppContext.BaseDirectory, "seed.json");
            if (File.Exists(beside))
            {
                return beside;
            }
            return Ancestors().Select(d => Path.Combine(d, "stubs", "ApiServer", "seed.json")).FirstOrDefault(File.Exists)
                ?? throw new FileNotFoundException("seed.json not found beside the server or in stubs/ApiServer.");
        }

        /// <summary>The request body, read case-insensitively.</summary>
        private sealed class Req
        {
            private readonly JsonObject _body;

            public Req(JsonObject body)
            {
                _body = body ?? new JsonObject();
            }

            public JsonNode this[string name] => _body[name];

            public static string Str(JsonNode n) => n is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString().Trim('"')) : null;

            public string Str(string name) => Str(_body[name]);

            public int? Int(string name) => int.TryParse(Str(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : null;

            public decimal? Dec(string name) => decimal.TryParse(Str(name), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;

            public bool Bool(string name) => bool.TryParse(Str(name), out var b) && b;

            public DateTime? Date(string name) => DateTime.TryParse(Str(name), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

            public Req Obj(string name) => _body[name] is JsonObject o ? new Req(o) : null;

            public JsonArray Arr(string name) => _body[name] as JsonArray;
        }

        private sealed class Routes
        {
            private readonly ServerState _s;

            public Routes(ServerState state)
            {
                _s = state;
            }

            public void Map(WebApplication app)
            {
                var routes = new Dictionary<string, Func<Req, JsonObject>>
                {
                    ["/Connect"] = Connect,
                    ["/Login"] = Login,
                    ["/ExtendedLogin"] = ExtendedLogin,
                    ["/Logout"] = Logout,
                    ["/WeeklyFoodInfo"] = WeeklyFoodInfo,
                    ["/MovementProgram"] = MovementProgram,
                    ["/activityQuestions"] = r => Questions(r, false),
                    ["/activityQuestionsEnd"] = r => Questions(r, true),
                    ["/MicrowaveMoves"] = r => Catalogue(r, "microwaveMoves", _s.MicrowaveMoves),
                    ["/Stretches"] = r => Catalogue(r, "stretches", _s.Stretches),
                    ["/CustomerNotifications"] = Notifications,
                    ["/WeightGoalSetting"] = WeightGoal,
                    ["/WeightProgress"] = WeightProgress,
                    ["/WeightRetrieveData"] = WeightRetrieve,
                    ["/WeightDataClear"] = WeightClear,
                    ["/AutoLogin"] = AutoLogin,
                    ["/FoodRating"] = FoodRating,
                    ["/ResetActivityData"] = ResetActivity,
                    ["/ActivityAnswers"] = r => Answers(r, false),
                    ["/ActivityAnswersEnd"] = r => Answers(r, true),
                    ["/SetActivity"] = SetActivity,
                    ["/HealthyHabits"] = HealthyHabits,
                    ["/CustomActivity"] = CustomActivityRoute,
                    ["/MarkNotificationAsRead"] = MarkRead,
                    ["/GetDisclaimer"] = Disclaimer
                };
                foreach (var pair in routes)
                {
                    var handler = pair.Value;
                    app.MapPost(pair.Key, (HttpContext ctx) => Handle(ctx, handler));
                }
                app.MapFallback((HttpContext ctx) => Handle(ctx, r => Reply(-1, "Unknown request " + ctx.Request.Method + " " + ctx.Request.Path + ".")));
            }

            private async Task Handle(HttpContext ctx, Func<Req, JsonObject> handler)
            {
                JsonObject body = null;
                try
                {
                    using var reader = new StreamReader(ctx.Request.Body);
                    var text = await reader.ReadToEndAsync();
                    body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject;
                }
                catch (JsonException)
                {
                }
                JsonObject answer;
                try
                {
                    lock (_s.Sync)
                    {
                        answer = handler(new Req(body));
                    }
                }
                catch (Exception ex)
                {
                    answer = Reply(3, "The server could not process the request: " + ex.Message);
                }
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                await ctx.Response.WriteAsync(answer.ToJsonString(_json));
            }

            private JsonObject Reply(int code, string message, object extra = null)
            {
                var o = extra == null ? new JsonObject() : (JsonObject)JsonSerializer.SerializeToNode(extra, _json);
                o["hostRelease"] = _s.HostRelease;
                o["returnCode"] = code;
                o["showMessage"] = message ?? "";
                return o;
            }

            private JsonObject Ok(string message, object extra = null) => Reply(0, message, extra);

            // ---- sessions ----

            /// <summary>Resolves the token; -1 when unknown, -2 when no household has logged in on it.</summary>
            private JsonObject Auth(Req r, out Session session, out Household household)
            {
                household = null;
                var token = r.Str("connectionToken");
                if (string.IsNullOrEmpty(token) || !_s.Sessions.TryGetValue(token, out session))
                {
                    session = null;
                    return Reply(-1, "Your session is not valid. Please restart the app and sign in again.");
                }
                household = session.HouseholdID == null ? null : _s.HouseholdOf(session.HouseholdID.Value);
                return household == null ? Reply(-2, "Please sign in first.") : null;
            }

            /// <summary>The member named by memberField in the body (must be in the session's household), or else the chosen member.</summary>
            private JsonObject AuthMember(Req r, out Member member, string memberField = null)
            {
                member = null;
                var fail = Auth(r, out var session, out var household);
                if (fail != null)
                {
                    return fail;
                }
                var id = memberField == null ? null : r.Int(memberField);
                if (id == null || id == 0)
                {
                    id = session.MemberID;
                }
                if (id == null)
                {
                    return Reply(-2, "Please choose a household member and enter the PIN first.");
                }
                var wanted = id.Value;
                member = household.Members.FirstOrDefault(m => m.MemberID == wanted);
                return member == null ? Reply(-2, $"Member {wanted} does not belong to this login.") : null;
            }

            private static string NewToken() => Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();

            private static object MemberEntry(Member m) => new { reference = m.MemberID, name = m.Name, pinStatus = m.PinStatus };

            private JsonObject Connect(Req r)
            {
                if (!string.Equals(r.Str("appAuthentication"), _s.AppAuthentication, StringComparison.Ordinal))
                {
                    return Reply(-1, "This application is not authorised to use the service.");
                }
                var release = r.Str("appRelease");
                if (!_s.AppReleases.Contains(release ?? ""))
                {
                    return Reply(-1, $"App release '{release}' is no longer supported. Please update the app.");
                }
                var session = new Session { Token = NewToken(), Created = DateTime.Now, IpAddress = r.Str("ipAddress") };
                _s.Sessions[session.Token] = session;
                return Ok("Connected.", new { connectionToken = session.Token, requestsAvailable = _s.RequestsAvailable, environment = _s.Environment });
            }

            private JsonObject Login(Req r)
            {
                var token = r.Str("connectionToken");
                if (string.IsNullOrEmpty(token) || !_s.Sessions.TryGetValue(token, out var session))
                {
                    return Reply(-1, "Your session is not valid. Please restart the app and sign in again.");
                }
                var login = r.Str("userLogin")?.Trim();
                var household = _s.Households.FirstOrDefault(h => string.Equals(h.Login, login, StringComparison.OrdinalIgnoreCase));
                if (household == null || household.Password != r.Str("userPassword"))
                {
                    session.HouseholdID = null;
                    session.MemberID = null;
                    return Reply(-1, "Your user name or password is incorrect.");
                }
                session.HouseholdID = household.HouseholdID;
                var list = household.Members.Select(MemberEntry).ToList();
                if (household.Members.Count == 1)
                {
                    var m = household.Members[0];
                    session.MemberID = m.MemberID;
                    return Ok($"Welcome {m.Name}.", new
                    {
                        requestsAvailable = _s.RequestsAvailable, memberID = m.MemberID, memberName = m.Name, memberContact = m.Contact,
                        memberList = list, officeID = household.OfficeID, hholdID = household.HouseholdID.ToString(CultureInfo.InvariantCulture)
                    });
                }
                session.MemberID = null;
                return Reply(1, "Please choose who is using the app.", new
                {
                    requestsAvailable = _s.RequestsAvailable, memberID = household.HouseholdID, memberName = household.Name, memberContact = household.Login,
                    memberList = list, officeID = household.OfficeID, hholdID = household.HouseholdID.ToString(CultureInfo.InvariantCulture)
                });
            }

            private JsonObject ExtendedLogin(Req r)
            {
                var fail = Auth(r, out var session, out var household);
                if (fail != null)
                {
                    return fail;
                }
                var reference = r.Int("memberRef");
                var member = household.Members.FirstOrDefault(m => m.MemberID == reference);
                if (member == null)
                {
                    return Reply(-2, "That household member could not be found. Please sign in again.");
                }
                var pin = r.Str("memberPIN")?.Trim() ?? "";
                if (pin.Length != 4 || !pin.All(char.IsDigit))
                {
                    return Reply(2, "Your PIN must be 4 digits.");
                }
                var created = string.IsNullOrEmpty(member.Pin);
                if (created)
                {
                    member.Pin = pin;
                }
                else if (member.Pin != pin)
                {
                    session.MemberID = null;
                    return Reply(-1, "The PIN you entered is incorrect. Please try again.");
                }
                session.MemberID = member.MemberID;
                return Ok(created ? $"Your PIN has been set, {member.Name}." : $"Welcome back {member.Name}.", new
                {
                    connectionToken = session.Token, requestsAvailable = _s.RequestsAvailable, memberID = member.MemberID.ToString(CultureInfo.InvariantCulture),
                    memberName = member.Name, memberContact = member.Contact, hholdID = household.HouseholdID.ToString(CultureInfo.InvariantCulture)
                });
            }

            private JsonObject Logout(Req r)
            {
                var token = r.Str("connectionToken");
                if (string.IsNullOrEmpty(token) || !_s.Sessions.Remove(token))
                {
                    return Reply(-1, "Your session is not valid.");
                }
                return Ok("You have been signed out.");
            }

            private JsonObject AutoLogin(Req r)
            {
                var fail = Auth(r, out _, out var household);
                if (fail != null)
                {
                    return fail;
                }
                if (!string.Equals(r.Str("userLogin")?.Trim(), household.Login, StringComparison.OrdinalIgnoreCase))
                {
                    return Reply(-1, "That login does not match the signed-in account.");
                }
                var loginToken = NewToken();
                _s.OrderingTokens[loginToken] = household.Login;
                return Ok("Ordering site token issued.", new { loginToken });
            }

            // ---- meals ----

            private static string WireDate(DateTime d) => d.ToString("yyyy-MM-dd'T'00:00:00", CultureInfo.InvariantCulture);

            private object WireMeal(int? id, bool nameAsDescription)
            {
                var meal = id == null ? null : _s.Meals.FirstOrDefault(m => m.MealID == id);
                if (meal == null)
                {
                    return null;
                }
                return new
                {
                    description = nameAsDescription ? meal.Title : meal.Description, title = meal.Title,
                    linkImage = meal.LinkImage, linkThumbnail = meal.LinkThumbnail, mealID = meal.MealID
                };
            }

            private JsonObject WeeklyFoodInfo(Req r)
            {
                var fail = AuthMember(r, out var member, "memberID");
                if (fail != null)
                {
                    return fail;
                }
                var text = r.Str("startDate")?.Trim();
                DateTime start;
                if (string.IsNullOrEmpty(text))
                {
                    start = DateTime.Today;
                }
                else if (!DateTime.TryParseExact(text, new[] { "yyyy-MM-dd", "yyyyMMdd", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ss.FFFFFFF" },
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out start))
                {
                    return Reply(1, $"The start date '{text}' is not a date (yyyy-MM-dd).");
                }
                start = start.Date;
                if (!_s.Plans.TryGetValue(member.Plan ?? "", out var plan))
                {
                    return Reply(1, $"No menu is planned for {member.Name}.");
                }
                var days = new List<object>();
                var pools = new List<object>();
                for (var i = 0; i < 7; i++)
                {
                    var date = start.AddDays(i);
                    var dayName = date.DayOfWeek.ToString();
                    var entry = plan.FirstOrDefault(p => string.Equals(p.Day, dayName, StringComparison.OrdinalIgnoreCase));
                    if (entry == null)
                    {
                        continue;
                    }
                    var delivered = date < DateTime.Today;
                    days.Add(new
                    {
                        day = dayName, date = WireDate(date), breakfast = WireMeal(entry.Breakfast, true), lunch = WireMeal(entry.Lunch, true),
                        reminder = entry.Reminder ?? "", delivered
                    });
                    foreach (var pool in entry.Pools)
                    {
                        var meals = pool.Value.Select(id => WireMeal(id, false)).Where(m => m != null).ToList();
                        // The pools are the week's box of meals: delivered from the week's first day on.
                        pools.Add(new { date = WireDate(date), mealType = pool.Key, meals, delivered = start <= DateTime.Today });
                    }
                }
                return Ok($"Menu for the week starting {start:yyyy-MM-dd}.", new
                {
                    memberID = member.MemberID.ToString(CultureInfo.InvariantCulture), foodInfo = new { days, pools }
                });
            }

            private JsonObject FoodRating(Req r)
            {
                var fail = AuthMember(r, out var member);
                if (fail != null)
                {
                    return fail;
                }
                var meal = _s.Meals.FirstOrDefault(m => m.MealID == r.Int("mealId"));
                var rating = r.Int("mealRating") ?? 0;
                if (meal == null)
                {
                    return Reply(1, $"Meal {r.Str("mealId")} is not on the menu.");
                }
                if (rating < 1 || rating > 10)
                {
                    return Reply(1, "A rating must be from 1 to 10.");
                }
                var again = member.Ratings.ContainsKey(meal.MealID);
                member.Ratings[meal.MealID] = rating;
                return Ok($"{(again ? "Updated" : "Thanks for")} your rating of {meal.Title}: {rating}/10.");
            }

            // ---- ActiveATE ----

            private List<ActivityQuestion> QuestionSet(bool end) => end ? _s.EndQuestions : _s.StartQuestions;

            private JsonObject Questions(Req r, bool end)
            {
                var fail = Auth(r, out _, out _);
                if (fail != null)
                {
                    return fail;
                }
                var list = QuestionSet(end).Select(q => new
                {
                    questionID = q.QuestionID, question = q.Question,
                    answers = q.Answers.Select(a => new { answerID = a.AnswerID, answerDisplay = a.AnswerDisplay ?? "", answer = a.Answer }).ToList()
                }).ToList();
                return Ok($"{list.Count} questions.", new { activityQuestions = list });
            }

            private JsonObject Answers(Req r, bool end)
            {
                var fail = AuthMember(r, out var member);
                if (fail != null)
                {
                    return fail;
                }
                var known = QuestionSet(end).SelectMany(q => q.Answers).Select(a => a.AnswerID).ToList();
                var sent = (r.Arr("answers") ?? new JsonArray()).OfType<JsonObject>().Select(o => new Req(o).Str("answerID")).ToList();
                if (sent.Count == 0)
                {
                    return Reply(1, "No answers were sent.");
                }
                var unknown = sent.FirstOrDefault(a => !known.Contains(a));
                if (unknown != null)
                {
                    return Reply(1, $"Answer '{unknown}' is not one of the offered answers.");
                }
                var target = end ? member.EndAnswers : member.StartAnswers;
                target.Clear();
                target.AddRange(sent.Distinct());
                var answered = QuestionSet(end).Count(q => q.Answers.Any(a => target.Contains(a.AnswerID)));
                return Ok($"Saved answers to {answered} of {QuestionSet(end).Count} questions.");
            }

            private JsonObject Disclaimer(Req r)
            {
                var fail = Auth(r, out _, out _);
                if (fail != null)
                {
                    return fail;
                }
                var location = r.Str("disclaimer_Location")?.Trim() ?? "";
                if (_s.Disclaimers.TryGetValue(location, out var text) || _s.Disclaimers.TryGetValue("Default", out text))
                {
                    return Ok("", new { disclaimer_Text = text });
                }
                return Reply(1, $"No disclaimer for '{location}'.", new { disclaimer_Text = "" });
            }

            private static object WireWorkout(Workout w) => new
            {
                equipment = w.Equipment.Select(e => new { equipmentDescription = e }).ToList(),
                videoLinkHD = w.VideoLinkHD, videoLinkMD = w.VideoLinkMD, videoLinkSD = w.VideoLinkSD,
                bodyTarget = w.BodyTarget.Select(b => new { bodyTargetDescription = b }).ToList(),
                thumbnailRectangle = w.ThumbnailRectangle, thumbnailTile = w.ThumbnailTile, interstitialThumbNail = w.InterstitialThumbNail,
                name = w.Name, category = w.Category, tipsAndTricks = w.TipsAndTricks, suggestedTime = w.SuggestedTime, activityID = w.ActivityID
            };

            private JsonObject Catalogue(Req r, string field, List<Workout> workouts)
            {
                var fail = Auth(r, out _, out _);
                if (fail != null)
                {
                    return fail;
                }
                var o = Ok($"{workouts.Count} workouts.");
                o[field] = JsonSerializer.SerializeToNode(workouts.Select(WireWorkout).ToList(), _json);
                return o;
            }

            /// <summary>The program the member's start answers select (the highest selected), else the lowest level.</summary>
            private MovementProgram SelectedProgram(Member member)
            {
                var ids = _s.StartQuestions.SelectMany(q => q.Answers).Where(a => a.ProgramID != null && member.StartAnswers.Contains(a.AnswerID))
                    .Select(a => _s.Program(a.ProgramID.Value)).Where(p => p != null).ToList();
                return ids.OrderByDescending(p => p.Level).FirstOrDefault() ?? _s.Programs.OrderBy(p => p.Level).FirstOrDefault();
            }

            private JsonObject MovementProgram(Req r)
            {
                var fail = AuthMember(r, out var member);
                if (fail != null)
                {
                    return fail;
                }
                var requested = r.Int("progressProgramID") ?? 0;
                var program = requested == 0 ? SelectedProgram(member) : _s.Program(requested);
                if (program == null)
                {
                    return Reply(1, $"There is no movement program {requested}.");
                }
                member.CurrentProgramID = program.ProgramID;
                var next = _s.Program(program.NextProgramID) ?? program;
                var done = member.Activities.Where(a => a.Completed).ToList();
                var weeks = program.Weeks.Select(w => new
                {
                    weekNumber = w.WeekNumber, numberOfWorkouts = w.Workouts.Count,
                    timeSpentMoving = (decimal)done.Where(a => w.Workouts.Any(x => x.ActivityID == a.ActivityID)).Sum(a => a.ActualTimeSpent),
                    workouts = w.Workouts.Select(WireWorkout).ToList()
                }).ToList();
                var progressText = next == program ? $"Redo {program.ProgramName}" : $"Level up to {next.ProgramName}";
                return Ok($"{program.ProgramName}: {weeks.Count} weeks.", new
                {
                    movementProgram = new
                    {
                        weeks, programName = program.ProgramName, shortProgramName = program.ShortProgramName, programColour = program.ProgramColour,
                        progressProgramID = next.ProgramID, programID = program.ProgramID, progressProgramText = progressText
                    }
                });
            }

            private JsonObject SetActivity(Req r)
            {
                var fail = AuthMember(r, out var member);
                if (fail != null)
                {
                    return fail;
                }
                var activity = r.Obj("activity");
                var id = activity?.Int("activityID") ?? 0;
                var workout = _s.FindActivity(id);
                if (workout == null)
                {
                    return Reply(1, $"Activity {id} is not known.");
                }
                var seconds = Math.Max(0, activity.Int("actualTimeSpent") ?? 0);
                member.Activities.Add(new ActivityLogEntry
                {
                    When = DateTime.Now, ActivityID = id, ActualTimeSpent = seconds, Completed = r.Bool("completed"),
                    ActivityResponse = r.Str("activityResponse"), WorkoutFeedback = r.Str("workoutFeedback")
                });
                var count = member.Activities.Count(a => a.ActivityID == id && a.Completed);
                return Ok(r.Bool("completed") ? $"{workout.Name} completed ({count} time{(count == 1 ? "" : "s")})." : $"{workout.Name} progress saved.");
            }

            private JsonObject CustomActivityRoute(Req r)
            {
                var fail = AuthMember(r, out var member);
                if (fail != null)
                {
                    return fail;
                }
                var a = r.Obj("activity");
                if (a == null)
                {
                    return Reply(1, "No activity was sent.");
                }
                var minutes = a.Dec("timetaken");
                if (minutes == null || minutes <= 0)
                {
                    return Reply(1, "Time taken must be a number of minutes.");
                }
                var entry = new CustomActivity
                {
                    When = DateTime.Now, Name = a.Str("name"), Category = a.Str("category"), Description = a.Str("description"),
                    Completed = a.Bool("completed"), Minutes = (int)Math.Round(minutes.Value)
                };
                member.CustomActivities.Add(entry);
                var total = member.CustomActivities.Where(c => c.When > DateTime.Now.AddDays(-7)).Sum(c => c.Minutes);
                return Ok($"Saved {entry.Description ?? entry.Name} ({entry.Minutes} mins). Custom activity this week: {total} mins.");
            }

            private JsonObject ResetActivity(Req r)
            {
                var fail = AuthMember(r, out var member);
                if (fail != null)
                {
                    return fail;
                }
                var n = member.Activities.Count + member.CustomActivities.Count;
                member.Activities.Clear();
                member.CustomActivities.Clear();
                member.StartAnswers.Clear();
                member.EndAnswers.Clear();
                member.CurrentProgramID = 0;
                return Ok($"ActiveATE data cleared ({n} activities).");
            }

            private JsonObject HealthyHabits(Req r)
            {
                var fail = Auth(r, out _, out _);
                if (fail != null)
                {
                    return fail;
                }
                return Ok($"{_s.HealthyHabits.Count} healthy habits.", new
                {
                    healthyHabits = _s.HealthyHabits.Select(h => new { name = h.Name, description = h.Description, cardImage = h.CardImage, cardLink = h.CardLink }).ToList()
                });
            }

            // ---- notifications ----

            private JsonObject Notifications(Req r)
            {
                var fail = AuthMember(r, out var member, "memberID");
                if (fail != null)
                {
                    return fail;
                }
                var after = r.Date("afterNotification") ?? DateTime.MinValue;
                var list = member.Notifications.Where(n => n.When > after).OrderByDescending(n => n.When).Select(n => new
                {
                    id = n.Id, when = n.When.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture), type = (n.Type ?? "general").ToLowerInvariant(),
                    read = n.Read, message = n.Message, title = n.Title, icon = n.Icon
                }).ToList();
                return Ok($"{list.Count} notifications, {list.Count(n => !n.read)} unread.", new { notifications = list });
            }

            private JsonObject MarkRead(Req r)
            {
                var fail = AuthMember(r, out var member);
                if (fail != null)
                {
                    return fail;
                }
                var id = r.Int("notificationID");
                var n = member.Notifications.FirstOrDefault(x => x.Id == id);
                if (n == null)
                {
                    return Reply(1, $"Notification {r.Str("notificationID")} was not found.");
                }
                n.Read = true;
                return Ok($"Notification {n.Id} marked as read.");
            }

            // ---- weight ----

            private JsonObject WeightGoal(Req r)
            {
                var fail = AuthMember(r, out var member, "memberID");
                if (fail != null)
                {
                    return fail;
                }
                var goal = new WeightGoal
                {
                    HeightCM = r.Int("heightCM") ?? 0, WeightKG = r.Dec("weightKG") ?? 0, BirthYear = r.Int("birthYear") ?? 0, Sex = r.Str("sex"),
                    WaistCM = r.Int("waistCM") ?? 0, GoalWeightKG = r.Dec("goalWeightKG") ?? 0, Notes = r.Str("notes"), SetOn = DateTime.Now
                };
                if (goal.WeightKG <= 0 || goal.GoalWeightKG <= 0)
                {
                    return Reply(1, "Both the current weight and the goal weight are needed.");
                }
                member.WeightGoal = goal;
                var diff = goal.WeightKG - goal.GoalWeightKG;
                var plan = diff > 0 ? $"{diff:0.0} kg to lose" : diff < 0 ? $"{-diff:0.0} kg to gain" : "already at your goal";
                return Ok(Invariant($"Goal saved: from {goal.WeightKG:0.0} kg to {goal.GoalWeightKG:0.0} kg, {plan}."));
            }

            private static string Invariant(FormattableString s) => s.ToString(CultureInfo.InvariantCulture);

            private JsonObject WeightProgress(Req r)
            {
                var fail = AuthMember(r, out var member, "memberID");
                if (fail != null)
                {
                    return fail;
                }
                var weight = r.Dec("weightKG") ?? 0;
                if (weight <= 0)
                {
                    return Reply(1, "A weight in kg is needed.");
                }
                var entry = new WeightEntry { When = DateTime.Now, WeightKG = weight, WaistCM = r.Int("waistCM") ?? 0, Notes = r.Str("notes") };
                var goal = member.WeightGoal;
                string message;
                if (goal == null)
                {
                    message = Invariant($"Your weight of {weight:0.0} kg has been recorded. Set a goal weight to see your progress.");
                }
                else
                {
                    var previous = member.WeightProgress.Count > 0 ? member.WeightProgress[^1].WeightKG : goal.WeightKG;
                    var losing = goal.GoalWeightKG <= goal.WeightKG;
                    var sinceStart = losing ? goal.WeightKG - weight : weight - goal.WeightKG;
                    var sinceLast = losing ? previous - weight : weight - previous;
                    var toGo = losing ? weight - goal.GoalWeightKG : goal.GoalWeightKG - weight;
                    var verb = losing ? "lost" : "gained";
                    var parts = new List<string>
                    {
                        sinceStart >= 0 ? Invariant($"You have {verb} {sinceStart:0.0} kg so far") : Invariant($"You are {-sinceStart:0.0} kg away from your starting weight of {goal.WeightKG:0.0} kg")
                    };
                    if (member.WeightProgress.Count > 0)
                    {
                        parts.Add(sinceLast >= 0 ? Invariant($"{sinceLast:0.0} kg {verb} since your last weigh-in") : Invariant($"{-sinceLast:0.0} kg the other way since your last weigh-in"));
                    }
                    parts.Add(toGo > 0 ? Invariant($"{toGo:0.0} kg to go to reach your goal of {goal.GoalWeightKG:0.0} kg") : Invariant($"you have reached your goal of {goal.GoalWeightKG:0.0} kg!"));
                    message = string.Join(", ", parts) + (toGo > 0 ? "." : "");
                    if (goal.WaistCM > 0 && entry.WaistCM > 0 && entry.WaistCM != goal.WaistCM)
                    {
                        var waist = goal.WaistCM - entry.WaistCM;
                        message += waist > 0 ? $" Your waist is {waist} cm smaller." : $" Your waist is {-waist} cm larger.";
                    }
                }
                entry.ProgressMessage = message;
                member.WeightProgress.Add(entry);
                return Ok("Progress saved.", new { progressMessage = message });
            }

            private JsonObject WeightRetrieve(Req r)
            {
                var fail = AuthMember(r, out var member, "memberID");
                if (fail != null)
                {
                    return fail;
                }
                var g = member.WeightGoal;
                if (g == null)
                {
                    return Reply(1, "No weight goal has been set.", new { weightBaseline = (object)null });
                }
                return Ok($"{member.WeightProgress.Count} weigh-ins since the goal was set.", new
                {
                    weightBaseline = new { weightKG = g.WeightKG, birthYear = g.BirthYear, sex = g.Sex, waistCM = g.WaistCM, goalWeightKG = g.GoalWeightKG, notes = g.Notes }
                });
            }

            private JsonObject WeightClear(Req r)
            {
                var fail = AuthMember(r, out var member);
                if (fail != null)
                {
                    return fail;
                }
                var n = member.WeightProgress.Count + (member.WeightGoal == null ? 0 : 1);
                member.WeightGoal = null;
                member.WeightProgress.Clear();
                return Ok($"Weight tracking data cleared ({n} records).");
            }
        }
    }
}
