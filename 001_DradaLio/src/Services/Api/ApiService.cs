/*
 * Wraps a Refit-generated REST client so that each API call runs under a Polly retry policy and
 * hands back only the deserialized body. The constructor builds the client once, with camel-case
 * JSON and enums written as names. SetApiRestClient can replace that client afterwards. Every
 * public method builds a fresh policy with GetRetryPolicy, runs one client call inside it, and
 * returns Content from the final IApiResponse. Network exceptions, cancellations and transient
 * status codes are retried twice, and the two activity-question methods also log and swallow any
 * failure that remains after the retries.
 */
using DradaLio.Models.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Polly;
using Polly.Retry;
using Refit;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DradaLio.Services.Api
{
    public class ApiService : IApiService
    {
        //sets delay in miliseconds between 1.retry and 2.retry. Based on: http://www.thepollyproject.org/documentation/strategies/retry.html
        public int FirstDelay { get; set; } = 1000;
        /// <summary>
        /// SecondDelay is the wait before the second and last retry; both delays are read each time
        /// GetRetryPolicy builds a policy, so changing them affects only calls started afterwards.
        /// </summary>
        public int SecondDelay { get; set; } = 3000;
        /// <summary>
        /// One Random instance serves every policy this service builds and supplies the 0–99 ms
        /// added to each delay, so retries from calls that failed together do not all fire at the
        /// same moment.
        /// </summary>
        Random _jitter = new Random();

        /// <summary>
        /// Every request goes through this field, whether it holds the client built in the
        /// constructor or one passed to SetApiRestClient.
        /// </summary>
        private IApiRestClient _apiRestClient;
        public ApiService(IApplicationSettings applicationSettings)
        {
            // With these settings a property such as MemberName is sent as memberName, and an enum
            // value is written as its member name rather than its number.
            var jsonSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                Converters = { new StringEnumConverter() }
            };

            var refitSettings = new RefitSettings
            {
                //Serializes and Deserializes Json objects to camelcase 
                ContentSerializer = new NewtonsoftJsonContentSerializer(jsonSettings),
                // Network failures are thrown, as the retry policy and the callers expect, rather
                // than returned inside the response.
                TransportExceptionFactory = (request, exception, cancellationToken) => exception
            };
            // The base URL is read only here, so a later change to ApiBaseUrl reaches this
            // instance only if SetApiRestClient supplies a new client.
            _apiRestClient = RestService.For<IApiRestClient>(applicationSettings.ApiBaseUrl, refitSettings);
        }

        /// <summary>
        /// Later calls use the new client under the same retry policy; nothing else about the
        /// service changes.
        /// </summary>
        public void SetApiRestClient(IApiRestClient apiRestClient)
        {
            _apiRestClient = apiRestClient;
        }

        /// <summary>
        /// Pass-through shape shared by the methods below: up to three attempts, then the Content
        /// of whichever response ended them. A non-transient status such as 401 ends the attempts
        /// at once, and its Content is returned. An exception still thrown after the second retry
        /// reaches the caller.
        /// </summary>
        public async Task<ConnectResponse> Connect(ConnectRequest request)
        {
            return (await GetRetryPolicy<ConnectResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.Connect(request);

            })).Content;
        }

        public async Task<BasicLoginResponse> BasicLogin(BasicLoginRequest request)
        {
            return (await GetRetryPolicy<BasicLoginResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.BasicLogin(request);

            })).Content;
        }

        public async Task<ExtendedLoginResponse> ExtendedLogin(ExtendedLoginRequest request)
        {
            return (await GetRetryPolicy<ExtendedLoginResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.ExtendedLogin(request);

            })).Content;
        }

        public async Task<LogoutResponse> LogOut(LogoutRequest request)
        {
            return (await GetRetryPolicy<LogoutResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.LogOut(request);

            })).Content;
        }


        /// <summary>
        /// Builds a new policy on every call, so the jitter is drawn again each time. For example,
        /// with the default delays a call that keeps getting 503 makes three requests, waiting
        /// 1000–1099 ms and then 3000–3099 ms, about four seconds in all, before it returns the
        /// last response.
        /// </summary>
        private AsyncRetryPolicy<IApiResponse<T>> GetRetryPolicy<T>()
        {
            // HttpClient reports a request timeout as TaskCanceledException, so timeouts are
            // retried along with connection and socket failures.
            return Policy<IApiResponse<T>>
                                .Handle<HttpRequestException>()
                                .Or<SocketException>()
                                .Or<TaskCanceledException>()
                                .OrResult(r => IsTransient(r.StatusCode.GetValueOrDefault())) //transient HTTP status code (5xx status code or 408 - request timeout)
                                .WaitAndRetryAsync(
                                   new[]
                                   {
                                    TimeSpan.FromMilliseconds(FirstDelay) + TimeSpan.FromMilliseconds(_jitter.Next(0, 100)),
                                    TimeSpan.FromMilliseconds(SecondDelay) + TimeSpan.FromMilliseconds(_jitter.Next(0, 100)),
                                   }
                                );
        }

        /// <summary>
        /// Any status of 500 or more, or 408, counts as transient: 502 is retried, while 404 or 400
        /// returns at once. A response with no status code gets 0 from GetValueOrDefault and is not
        /// retried.
        /// </summary>
        private static bool IsTransient(HttpStatusCode s) => (int)s >= 500 || s == HttpStatusCode.RequestTimeout;

        public async Task<NotificationListResponse> GetNotifications(NotificationListRequest request)
        {
            return (await GetRetryPolicy<NotificationListResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.GetNotifications(request);

            })).Content;
        }

        public async Task<WeeklyFoodInfoResponse> WeeklyFoodInfo(WeeklyFoodInfoRequest request)
        {
            return (await GetRetryPolicy<WeeklyFoodInfoResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.WeeklyFoodInfo(request);

            })).Content;
        }

        /// <summary>
        /// Unlike the pass-through methods, failures here never reach the caller. An exception left
        /// after the retries is logged, and an empty response object is returned in its place.
        /// </summary>
        public async Task<ActiveAteQuestionListResponse> GetActiveAteQuestions(ActiveAteQuestionsListRequest request)
        {
            try
            {
                return (await GetRetryPolicy<ActiveAteQuestionListResponse>().ExecuteAsync(async () =>
                {
                    // The interface method called here is GetActivityQuestions, not a method named
                    // after this one.
                    return await _apiRestClient.GetActivityQuestions(request);
                })).Content;
            }
            catch (System.Exception ex)
            {
                // A new Logger is created for each failure rather than held by the service.
                var logger = new DradaLio.Services.Logging.Logger();
                logger.LogException(ex);
                // A new response with default values, so callers get an object rather than an
                // exception when the request could not be completed.
                return new ActiveAteQuestionListResponse();
            }
        }

        /// <summary>
        /// Same catch-log-and-return-empty handling as GetActiveAteQuestions, but it calls
        /// GetActivityQuestionsEnd.
        /// </summary>
        public async Task<ActiveAteQuestionListResponse> GetActiveAteQuestionsEnd(ActiveAteQuestionsListRequest request)
        {
            try
            {
                return (await GetRetryPolicy<ActiveAteQuestionListResponse>().ExecuteAsync(async () =>
                {
                    return await _apiRestClient.GetActivityQuestionsEnd(request);
                })).Content;
            }
            catch (System.Exception ex)
            {
                var logger = new DradaLio.Services.Logging.Logger();
                logger.LogException(ex);
                return new ActiveAteQuestionListResponse();
            }
        }

        public async Task<CustomerNotificationResponse> DownloadNotifications(CustomerNotificationRequest request)
        {
            return (await GetRetryPolicy<CustomerNotificationResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.DownloadNotifications(request);

            })).Content;
        }

        public async Task<WeightGoalSettingResponse> UploadWeightGoal(WeightGoalSettingRequest request)
        {
            return (await GetRetryPolicy<WeightGoalSettingResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.UploadWeightGoal(request);

            })).Content;
        }

        public async Task<WeightProgressResponse> UploadWeightProgress(WeightProgressRequest request)
        {
            return (await GetRetryPolicy<WeightProgressResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.UploadWeightProgress(request);

            })).Content;
        }

        public async Task<WeightRetrieveResponse> DownloadWeightBaseline(WeightRetrieveRequest request)
        {
            return (await GetRetryPolicy<WeightRetrieveResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.DownloadWeightBaseline(request);

            })).Content;
        }

        public async Task<WeightDataClearResponse> ClearWeightData(WeightDataClearRequest request)
        {
            return (await GetRetryPolicy<WeightDataClearResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.ClearWeightData(request);
            })).Content;
        }

        public async Task<ResetActivityDataResponse> ResetActivityData(ResetActivityDataRequest request)
        {
            return (await GetRetryPolicy<ResetActivityDataResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.ResetActivityData(request);

            })).Content;
        }

        /// <summary>
        /// Only the parameter name differs from the other pass-through calls; the retry and unwrap
        /// path is identical.
        /// </summary>
        public async Task<AutoLoginResponse> GetAutoLoginToken(AutoLoginRequest autoLoginRequest)
        {
            return (await GetRetryPolicy<AutoLoginResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.GetAutoLoginToken(autoLoginRequest);
            })).Content;

        }

        public async Task<MealRateResponse> RateMeal(MealRateRequest mealRateRequest)
        {
            return (await GetRetryPolicy<MealRateResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.MealRate(mealRateRequest);
            })).Content;
        }

        /// <summary>
        /// UploadActivityAnswers and UploadActivityAnswersEnd take the same request and response
        /// types and differ only in the client method they call.
        /// </summary>
        public async Task<ActivityAnswersResponse> UploadActivityAnswers(ActivityAnswersRequest request)
        {
            return (await GetRetryPolicy<ActivityAnswersResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.ActivityAnswers(request);
            })).Content;
        }

        public async Task<ActivityAnswersResponse> UploadActivityAnswersEnd(ActivityAnswersRequest request)
        {
            return (await GetRetryPolicy<ActivityAnswersResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.ActivityAnswersEnd(request);
            })).Content;
        }

        public async Task<MovementProgramResponseDto> FetchMovementProgram(MovementProgramRequestDto request)
        {
            return (await GetRetryPolicy<MovementProgramResponseDto>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.MovementProgram(request);
            })).Content;
        }

        public async Task<MicrowaveMovesResponseDto> FetchMicrowaveMoves(MicrowaveMovesRequestDto request)
        {
            return (await GetRetryPolicy<MicrowaveMovesResponseDto>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.MicrowaveMoves(request);
            })).Content;
        }

        public async Task<StretchesResponseDto> FetchStretches(StretchesRequestDto request)
        {
            return (await GetRetryPolicy<StretchesResponseDto>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.Stretches(request);
            })).Content;
        }

        /// <summary>
        /// StandardResponseDto is also what MarkNotificationAsRead returns, so a caller cannot tell
        /// the two operations apart by the result type.
        /// </summary>
        public async Task<StandardResponseDto> UpdateActivityTrackingDetailsAsync(SetActivityRequestDto request)
        {
            return (await GetRetryPolicy<StandardResponseDto>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.UpdateActivityTrackingDetails(request);
            })).Content;
        }

        public async Task<HealthyHabitsResponseDto> DownloadHealthyHabits(HealthyHabitsRequestDto request)
        {
            return (await GetRetryPolicy<HealthyHabitsResponseDto>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.DownloadHealthyHabits(request);
            })).Content;
        }

        public async Task<CreateCustomActivityResponseDto> CreateCustomActivity(CreateCustomActivityRequestDto request)
        {
            return (await GetRetryPolicy<CreateCustomActivityResponseDto>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.CreateCustomActivity(request);
            })).Content;
        }

        public async Task<StandardResponseDto> MarkNotificationAsRead(MarkNotificationAsReadRequestDto request)
        {
            return (await GetRetryPolicy<StandardResponseDto>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.MarkNotificationAsRead(request);
            })).Content;
        }

        /// <summary>
        /// Like the other pass-through calls, this method has no catch, so callers must handle any
        /// exception that outlasts both retries.
        /// </summary>
        public async Task<DisclaimerResponse> GetDisclaimer(DisclaimerRequest request)
        {
            return (await GetRetryPolicy<DisclaimerResponse>().ExecuteAsync(async () =>
            {
                return await _apiRestClient.GetDisclaimer(request);
            })).Content;
        }
    }
}
