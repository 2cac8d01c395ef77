/*
 * Stands in for the live API service with fixed, in-memory responses and makes no network calls.
 * Connect, BasicLogin, ExtendedLogin and LogOut return canned success objects. Connect and
 * BasicLogin also read request.AppRelease to throw or to set an error ReturnCode. Every other
 * member throws NotImplementedException. A caller that uses this class must therefore stay on the
 * connect, login and logout path.
 */
using DradaLio.Models.Api;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace DradaLio.Services.Api
{
    public class MockApiService : IApiService
    {
        /// <summary>
        /// Returned as the connection token by every Connect call, whatever the request holds.
        /// </summary>
        public const string ConnectionToken = "akjshd87wdkuhe3olkasdhlk";
        /// <summary>
        /// Copied into the HostRelease of each canned response that sets one.
        /// </summary>
        public const string HostRelease = "DradaLio API v1;Build 1.0.2837";
        // See the front end code structure documentation for the settings of RequestsAvailable
        public const string RequestsAvailable = "BFP.ForgotPassword";

        public Task<ConnectResponse> Connect(ConnectRequest request)
        {
            #region Mock data calls that will be removed and handled by unit tests.
            // Checked before the switch, so "throwerror" always throws and never yields a
            // ReturnCode.
            if (request.AppRelease == "throwerror")
            {
                throw new InvalidOperationException("Connect: simulating unhandled API error");
            }
            int errorCode;
            // Only the ReturnCode changes. For AppRelease "unavailable" the response still carries
            // the token, HostRelease and the "Connection issued OK" message, but with ReturnCode
            // 1, so callers must read ReturnCode to detect the failure.
            switch (request.AppRelease)
            {
                case "unavailable":
                    errorCode = 1;      // The host API cannot be reached
                    break;

                case "invalidapp":
                    errorCode = -1;     // Not authorized to connect to this host app
                    break;

                default:
                    errorCode = 0;      // No error
                    break;
            }
            #endregion

            // Task.FromResult returns an already completed task, so the method runs synchronously
            // and an exception thrown above leaves the method directly instead of being stored in
            // a faulted task.
            return Task.FromResult(new ConnectResponse
            {
                ConnectionToken = ConnectionToken,
                HostRelease = HostRelease,
                RequestsAvailable = RequestsAvailable,
                ReturnCode = errorCode,
                ShowMessage = "Connection issued OK"
            });
        }

        public Task<BasicLoginResponse> BasicLogin(BasicLoginRequest request)
        {
            #region Mock data calls that will be removed and handled by unit tests.
            // "throwerror" is the only AppRelease value BasicLogin reacts to; any other value,
            // including "unavailable", logs in successfully.
            if (request.AppRelease == "throwerror")
            {
                throw new InvalidOperationException("Login: simulating unhandled API error");
            }
            #endregion

            // Member fields come back empty, with MemberID 0 and MemberList null, so code that
            // reads the member list after this login must allow for null.
            return Task.FromResult(new BasicLoginResponse
            {
                HostRelease = MockApiService.HostRelease,
                ReturnCode = 0,
                ShowMessage = "Logged in successfully.",            // Optional, user friendly message to display
                RequestsAvailable = "B",                                 // Settings for next page
                MemberContact = "",                                 // Email address if signed in with OpenID
                MemberID = 0,
                MemberList = null,
                MemberName = ""
            });
        }

        public Task<ExtendedLoginResponse> ExtendedLogin(ExtendedLoginRequest request)
        {
            // The request is not inspected at all. MemberID here is an empty string, unlike the
            // numeric 0 from BasicLogin, and ConnectionToken is empty rather than the Connect
            // token.
            return Task.FromResult(new ExtendedLoginResponse
            {
                HostRelease = MockApiService.HostRelease,
                ReturnCode = 0,
                ShowMessage = "Logged in successfully.",            // Optional, user friendly message to display
                RequestsAvailable = "B",                                 // Settings for next page
                MemberContact = "",                                 // Email address if signed in with OpenID
                MemberName = "",
                ConnectionToken = "",
                MemberID = ""
            });
        }

        /// <summary>
        /// Always reports success with ReturnCode 0; the request is ignored.
        /// </summary>
        public Task<LogoutResponse> LogOut(LogoutRequest request)
        {
            return Task.FromResult(new LogoutResponse
            {
                HostRelease = MockApiService.HostRelease,
                ReturnCode = 0,
                ShowMessage = "Logged out successfully."
            });
        }

        /// <summary>
        /// From here on every member throws on any call, so a screen that reaches one of them
        /// through this mock fails at the call rather than receiving an empty response.
        /// </summary>
        public Task<NotificationListResponse> GetNotifications(NotificationListRequest request)
        {
            throw new NotImplementedException();
        }

        public Task<WeeklyFoodInfoResponse> WeeklyFoodInfo(WeeklyFoodInfoRequest request)
        {
            throw new NotImplementedException();
        }

        public Task<CustomerNotificationResponse> DownloadNotifications(CustomerNotificationRequest request)
        {
            throw new NotImplementedException();
        }

        public Task<WeightGoalSettingResponse> UploadWeightGoal(WeightGoalSettingRequest request)
        {
            throw new NotImplementedException();
        }

        public Task<WeightProgressResponse> UploadWeightProgress(WeightProgressRequest request)
        {
            throw new NotImplementedException();
        }

        public Task<WeightRetrieveResponse> DownloadWeightBaseline(WeightRetrieveRequest request)
        {
            throw new NotImplementedException();
        }

        public Task<WeightDataClearResponse> ClearWeightData(WeightDataClearRequest memberId)
        {
            throw new NotImplementedException();
        }
        public Task<AutoLoginResponse> GetAutoLoginToken(AutoLoginRequest autoLoginRequest)
        {
            throw new NotImplementedException();
        }
        public Task<MealRateResponse> RateMeal(MealRateRequest mealRateRequest)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unlike ApiService, which logs and returns an empty response for the activity-question
        /// calls, this version lets the exception reach the caller.
        /// </summary>
        public Task<ActiveAteQuestionListResponse> GetActiveAteQuestions(ActiveAteQuestionsListRequest request)
        {
            throw new NotImplementedException();
        }

        public Task<ResetActivityDataResponse> ResetActivityData(ResetActivityDataRequest request)
        {
            throw new NotImplementedException();
        }

        public Task<ActivityAnswersResponse> UploadActivityAnswers(ActivityAnswersRequest request)
        {
            throw new NotImplementedException();
        }

        public Task<MovementProgramResponseDto> FetchMovementProgram(MovementProgramRequestDto request)
        {
            throw new NotImplementedException();
        }

        public Task<StandardResponseDto> UpdateActivityTrackingDetailsAsync(SetActivityRequestDto request)
        {
            throw new NotImplementedException();
        }

        public Task<MicrowaveMovesResponseDto> FetchMicrowaveMoves(MicrowaveMovesRequestDto request)
        {
            throw new NotImplementedException();
        }

        public Task<HealthyHabitsResponseDto> DownloadHealthyHabits(HealthyHabitsRequestDto healthyHabitsRequestDto)
        {
            throw new NotImplementedException();
        }

        public Task<StretchesResponseDto> FetchStretches(StretchesRequestDto request)
        {
            throw new NotImplementedException();
        }

        public Task<CreateCustomActivityResponseDto> CreateCustomActivity(CreateCustomActivityRequestDto request)
        {
            throw new NotImplementedException();
        }

        public Task<StandardResponseDto> MarkNotificationAsRead(MarkNotificationAsReadRequestDto request)
        {
            throw new NotImplementedException();
        }

        public Task<DisclaimerResponse> GetDisclaimer(DisclaimerRequest disclaimerRequest)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws like GetActiveAteQuestions, so neither activity-question call can be exercised
        /// through this mock.
        /// </summary>
        public Task<ActiveAteQuestionListResponse> GetActiveAteQuestionsEnd(ActiveAteQuestionsListRequest request)
        {
            throw new NotImplementedException();
        }

        public Task<ActivityAnswersResponse> UploadActivityAnswersEnd(ActivityAnswersRequest request)
        {
            throw new NotImplementedException();
        }
    }

}
