/*
 * Declares the remote HTTP API as a Refit interface. Refit generates the implementation at
 * runtime, turning each method into a POST to the path in its attribute, with the request object
 * serialized into the body. The class-level Headers attribute adds the same User-Agent to every
 * request. Each call returns an IApiResponse wrapper, so callers read the status, error and
 * deserialized Content from it rather than receiving the model directly.
 */
using System.Threading.Tasks;
using DradaLio.Models.Api;
using Refit;

namespace DradaLio.Services.Api
{
    /// <summary>
    /// Declares all of the Http end-points that we can connect to remote API.
    /// Uses the Refit (https://github.com/reactiveui/refit) library for the implementation of each endpoint.
    /// </summary>
    [Headers("User-Agent: DradaLio")]
    public interface IApiRestClient
    {
        [Post("/Connect")]
        Task<IApiResponse<ConnectResponse>> Connect([Body] ConnectRequest request);

        [Post("/Login")]
        Task<IApiResponse<BasicLoginResponse>> BasicLogin([Body] BasicLoginRequest request);

        [Post("/ExtendedLogin")]
        Task<IApiResponse<ExtendedLoginResponse>> ExtendedLogin([Body] ExtendedLoginRequest request);

        [Post("/Logout")]
        Task<IApiResponse<LogoutResponse>> LogOut([Body] LogoutRequest request);

        [Post("/WeeklyFoodInfo")]
        Task<IApiResponse<WeeklyFoodInfoResponse>> WeeklyFoodInfo([Body] WeeklyFoodInfoRequest request);
        
        [Post("/MovementProgram")]
        Task<IApiResponse<MovementProgramResponseDto>> MovementProgram([Body] MovementProgramRequestDto request);

        /// <summary>
        /// This path and /activityQuestionsEnd take and return the same types, so only the path
        /// tells the two question sets apart.
        /// </summary>
        [Post("/activityQuestions")]
        Task<IApiResponse<ActiveAteQuestionListResponse>> GetActivityQuestions([Body] ActiveAteQuestionsListRequest request);

        [Post("/activityQuestionsEnd")]
        Task<IApiResponse<ActiveAteQuestionListResponse>> GetActivityQuestionsEnd([Body] ActiveAteQuestionsListRequest request);

        [Post("/MicrowaveMoves")]
        Task<IApiResponse<MicrowaveMovesResponseDto>> MicrowaveMoves([Body] MicrowaveMovesRequestDto request);

        [Post("/Stretches")]
        Task<IApiResponse<StretchesResponseDto>> Stretches([Body] StretchesRequestDto request);

        /// <summary>
        /// GetNotifications also posts to /CustomerNotifications, but it reads the reply as
        /// NotificationListResponse instead of CustomerNotificationResponse.
        /// </summary>
        [Post("/CustomerNotifications")]
        Task<IApiResponse<CustomerNotificationResponse>> DownloadNotifications([Body]CustomerNotificationRequest request);

        /// <summary>
        /// The weight goal, progress, baseline and clear calls each have their own request and
        /// response pair. The method names say upload, download or clear, but every one is still an
        /// HTTP POST.
        /// </summary>
        [Post("/WeightGoalSetting")]
        Task<IApiResponse<WeightGoalSettingResponse>> UploadWeightGoal([Body]WeightGoalSettingRequest request);

        [Post("/WeightProgress")]
        Task<IApiResponse<WeightProgressResponse>> UploadWeightProgress([Body]WeightProgressRequest request);

        [Post("/WeightRetrieveData")]
        Task<IApiResponse<WeightRetrieveResponse>> DownloadWeightBaseline([Body]WeightRetrieveRequest request);

        [Post("/WeightDataClear")]
        Task<IApiResponse<WeightDataClearResponse>> ClearWeightData([Body]WeightDataClearRequest request);

        [Post("/AutoLogin")]
        Task<IApiResponse<AutoLoginResponse>> GetAutoLoginToken([Body]AutoLoginRequest request);

        /// <summary>
        /// Posts to /FoodRating even though the method is named MealRate and IApiService exposes it
        /// as RateMeal.
        /// </summary>
        [Post("/FoodRating")]
        Task<IApiResponse<MealRateResponse>> MealRate([Body]MealRateRequest request);

        [Post("/ResetActivityData")]
        Task<IApiResponse<ResetActivityDataResponse>> ResetActivityData([Body]ResetActivityDataRequest request);

        /// <summary>
        /// ActivityAnswersEnd posts the same ActivityAnswersRequest type to a separate path,
        /// matching the start and end question pair above.
        /// </summary>
        [Post("/ActivityAnswers")]
        Task<IApiResponse<ActivityAnswersResponse>> ActivityAnswers([Body]ActivityAnswersRequest request);

        [Post("/ActivityAnswersEnd")]
        Task<IApiResponse<ActivityAnswersResponse>> ActivityAnswersEnd([Body]ActivityAnswersRequest request);

        /// <summary>
        /// Sends the members current state of their workouts, eg. currently in progress workout or just completed workout with feedback
        /// </summary>
        [Post("/SetActivity")]
        Task<IApiResponse<StandardResponseDto>> UpdateActivityTrackingDetails([Body]SetActivityRequestDto request);

        [Post("/HealthyHabits")]
        Task<IApiResponse<HealthyHabitsResponseDto>> DownloadHealthyHabits(HealthyHabitsRequestDto request);

        [Post("/CustomActivity")]
        Task<IApiResponse<CreateCustomActivityResponseDto>> CreateCustomActivity(CreateCustomActivityRequestDto request);

        [Post("/CustomerNotifications")]
        Task<IApiResponse<NotificationListResponse>> GetNotifications(NotificationListRequest request);

        /// <summary>
        /// Returns the shared StandardResponseDto, the same reply type as
        /// UpdateActivityTrackingDetails.
        /// </summary>
        [Post("/MarkNotificationAsRead")]
        Task<IApiResponse<StandardResponseDto>> MarkNotificationAsRead(MarkNotificationAsReadRequestDto request);

        /// <param name="request">Member ID property used to trigger relevant disclaimer</param>
        /// <returns>Disclaimer response</returns>
        [Post("/GetDisclaimer")]
        Task<IApiResponse<DisclaimerResponse>> GetDisclaimer(DisclaimerRequest request);
    }
}
