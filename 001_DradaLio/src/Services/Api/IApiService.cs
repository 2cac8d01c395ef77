/*
 * Declares the app-facing wrapper over the remote API, with one method per endpoint in
 * IApiRestClient. Each method takes the same request model but returns the plain response model
 * rather than an IApiResponse wrapper, so how HTTP failures surface is left to the implementation.
 * Several names differ from the Refit side, such as GetActiveAteQuestions for
 * GetActivityQuestions, RateMeal for MealRate and FetchMovementProgram for MovementProgram.
 */
using System.Threading.Tasks;
using DradaLio.Models;
using DradaLio.Models.Api;

namespace DradaLio.Services.Api
{
    /// <summary>
    /// Defines all of the raw endpoints implementations that could be used.
    /// This will then be used and mapped to specific <see cref="IActivityService"/>.
    /// </summary>
    public interface IApiService
    {
        Task<ConnectResponse> Connect(ConnectRequest request);

        Task<BasicLoginResponse> BasicLogin(BasicLoginRequest request);

        Task<ExtendedLoginResponse> ExtendedLogin(ExtendedLoginRequest request);

        Task<LogoutResponse> LogOut(LogoutRequest request);

        /// <summary>
        /// Returns NotificationListResponse, matching IApiRestClient.GetNotifications rather than
        /// DownloadNotifications, which is declared separately below.
        /// </summary>
        Task<NotificationListResponse> GetNotifications(NotificationListRequest request);

        Task<WeeklyFoodInfoResponse> WeeklyFoodInfo(WeeklyFoodInfoRequest request);

        /// <summary>
        /// The start and end variants share ActiveAteQuestionsListRequest and
        /// ActiveAteQuestionListResponse, so callers pick the question set by which method they
        /// call, not by a flag.
        /// </summary>
        Task<ActiveAteQuestionListResponse> GetActiveAteQuestions(ActiveAteQuestionsListRequest request);

        Task<ActiveAteQuestionListResponse> GetActiveAteQuestionsEnd(ActiveAteQuestionsListRequest request);

        Task<CustomerNotificationResponse> DownloadNotifications(CustomerNotificationRequest request);

        Task<WeightGoalSettingResponse> UploadWeightGoal(WeightGoalSettingRequest request);

        Task<WeightProgressResponse> UploadWeightProgress(WeightProgressRequest request);

        Task<WeightRetrieveResponse> DownloadWeightBaseline(WeightRetrieveRequest request);

        Task<WeightDataClearResponse> ClearWeightData(WeightDataClearRequest memberId);

        Task<AutoLoginResponse> GetAutoLoginToken(AutoLoginRequest autoLoginRequest);

        Task<MealRateResponse> RateMeal(MealRateRequest mealRateRequest);

        Task<ResetActivityDataResponse> ResetActivityData(ResetActivityDataRequest request);

        Task<ActivityAnswersResponse> UploadActivityAnswers(ActivityAnswersRequest request);

        Task<ActivityAnswersResponse> UploadActivityAnswersEnd(ActivityAnswersRequest request);

        Task<MovementProgramResponseDto> FetchMovementProgram(MovementProgramRequestDto request);

        Task<MicrowaveMovesResponseDto> FetchMicrowaveMoves(MicrowaveMovesRequestDto request);

        Task<StretchesResponseDto> FetchStretches(StretchesRequestDto request);

        /// <summary>
        /// Only this member carries the Async suffix. It returns the shared StandardResponseDto, as
        /// MarkNotificationAsRead does.
        /// </summary>
        Task<StandardResponseDto> UpdateActivityTrackingDetailsAsync(SetActivityRequestDto request);
        /// <summary>
        /// Download all of the latest healthy habit activities
        /// </summary>
        Task<HealthyHabitsResponseDto> DownloadHealthyHabits(HealthyHabitsRequestDto healthyHabitsRequestDto);

        Task<CreateCustomActivityResponseDto> CreateCustomActivity(CreateCustomActivityRequestDto request);

        Task<StandardResponseDto> MarkNotificationAsRead(MarkNotificationAsReadRequestDto request);

        Task<DisclaimerResponse> GetDisclaimer(DisclaimerRequest disclaimerRequest);
    }
}
