/*
 * Declares the HTTP API as a Refit interface and implements it with a class that sends every call
 * through Refit's request builder. Each interface method has a route attribute giving the verb and
 * a path relative to the HttpClient's base address, takes one request object, and returns a task
 * of IApiResponse for its response type. The implementing class keeps the HttpClient and
 * IRequestBuilder passed to its constructor. Each method puts its request into an argument array,
 * asks the builder for the function that matches the method name and parameter types, runs that
 * function with the client, and casts the result back to the declared task type.
 */
using DradaLio.Models.Api;
using Refit;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace DradaLio.Services.Api
{
    /// <summary>
    /// Main ApiClient API.
    /// </summary>
    public interface IApiRestClient
    {
        /// <summary>
        /// Connects the specified request.
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The response</returns>
        [Post("/Connect")]
        Task<IApiResponse<ConnectResponse>> Connect(ConnectRequest request);

        /// <summary>
        /// Performs a basic login.
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The response</returns>
        [Post("/Login")]
        Task<IApiResponse<BasicLoginResponse>> BasicLogin(BasicLoginRequest request);

        /// <summary>
        /// Performs an extended login.
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The response</returns>
        [Post("/ExtendedLogin")]
        Task<IApiResponse<ExtendedLoginResponse>> ExtendedLogin(ExtendedLoginRequest request);

        /// <summary>
        /// Logs out.
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The response</returns>
        [Post("/Logout")]
        Task<IApiResponse<LogoutResponse>> LogOut(LogoutRequest request);

        /// <summary>
        /// Gets the weekly food information.
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The response</returns>
        [Post("/WeeklyFoodInfo")]
        Task<IApiResponse<WeeklyFoodInfoResponse>> WeeklyFoodInfo(WeeklyFoodInfoRequest request);

        /// <summary>
        /// Gets the activity questions.
        /// </summary>
        /// <param name="request">The request.</param>
        [Post("/activityQuestions")]
        Task<IApiResponse<ActiveAteQuestionListResponse>> GetActivityQuestions(ActiveAteQuestionsListRequest request);

        /// <summary>
        /// Uses the same request and response types as GetActivityQuestions and differs only in its
        /// path, so the two calls cannot be told apart by type.
        /// </summary>
        [Post("/activityQuestionsEnd")]
        Task<IApiResponse<ActiveAteQuestionListResponse>> GetActivityQuestionsEnd(ActiveAteQuestionsListRequest request);

        /// <summary>
        /// Downloads the notifications.
        /// </summary>
        /// <returns>ApiResult for processing</returns>
        [Post("/CustomerNotifications")]
        Task<IApiResponse<CustomerNotificationResponse>> DownloadNotifications(CustomerNotificationRequest request);

        /// <summary>
        /// Uploads the weight goal.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>ApiResult for processing</returns>
        [Post("/WeightGoalSetting")]
        Task<IApiResponse<WeightGoalSettingResponse>> UploadWeightGoal(WeightGoalSettingRequest request);

        /// <summary>
        /// Uploads the weight progress.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>ApiResult for processing</returns>
        [Post("/WeightProgress")]
        Task<IApiResponse<WeightProgressResponse>> UploadWeightProgress(WeightProgressRequest request);

        /// <summary>
        /// Downloads the weight baseline.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>ApiResult for processing</returns>
        [Post("/WeightRetrieveData")]
        Task<IApiResponse<WeightRetrieveResponse>> DownloadWeightBaseline(WeightRetrieveRequest request);

        /// <summary>
        /// Clears the weight data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>ApiResult for processing</returns>

        [Post("/WeightDataClear")]
        Task<IApiResponse<WeightDataClearResponse>> ClearWeightData(WeightDataClearRequest request);

        /// <summary>
        /// Like every method here it returns IApiResponse&lt;T&gt;. For an unsuccessful HTTP
        /// status, Refit records the status and error in that object instead of throwing, so
        /// callers must check it before reading the content.
        /// </summary>
        [Post("/AutoLogin")]
        Task<IApiResponse<AutoLoginResponse>> GetAutoLoginToken(AutoLoginRequest request);

        /// <summary>
        /// The C# name MealRate and the path /FoodRating differ. Only the path in the attribute
        /// goes on the wire.
        /// </summary>
        [Post("/FoodRating")]
        Task<IApiResponse<MealRateResponse>> MealRate(MealRateRequest request);

        [Post("/ResetActivityData")]
        Task<IApiResponse<ResetActivityDataResponse>> ResetActivityData(ResetActivityDataRequest request);

        [Post("/ActivityAnswers")]
        Task<IApiResponse<ActivityAnswersResponse>> ActivityAnswers(ActivityAnswersRequest request);

        /// <summary>
        /// Uses the same request and response types as ActivityAnswers and differs only in its
        /// path, like the activityQuestions pair above.
        /// </summary>
        [Post("/ActivityAnswersEnd")]
        Task<IApiResponse<ActivityAnswersResponse>> ActivityAnswersEnd(ActivityAnswersRequest request);

        // Activity Tracker APIs
        [Post("/MovementProgram")]
        Task<IApiResponse<MovementProgramResponseDto>> MovementProgram(MovementProgramRequestDto request);

        [Post("/MicrowaveMoves")]
        Task<IApiResponse<MicrowaveMovesResponseDto>> MicrowaveMoves(MicrowaveMovesRequestDto request);

        [Post("/Stretches")]
        Task<IApiResponse<StretchesResponseDto>> Stretches(StretchesRequestDto request);

        /// <summary>
        /// Returns the shared StandardResponseDto, as MarkNotificationAsRead does, not a response
        /// type of its own. The method name and the /SetActivity path differ.
        /// </summary>
        [Post("/SetActivity")]
        Task<IApiResponse<StandardResponseDto>> UpdateActivityTrackingDetails(SetActivityRequestDto request);

        [Post("/HealthyHabits")]
        Task<IApiResponse<HealthyHabitsResponseDto>> DownloadHealthyHabits(HealthyHabitsRequestDto request);

        [Post("/CustomActivity")]
        Task<IApiResponse<CreateCustomActivityResponseDto>> CreateCustomActivity(CreateCustomActivityRequestDto request);
        
        /// <summary>
        /// The only GET route here. A GET has no body, so Refit turns the request object's
        /// properties into query-string parameters instead of serializing the object as the POST
        /// methods do.
        /// </summary>
        [Get("/Core/Notifications/List")]
        Task<IApiResponse<NotificationListResponse>> GetNotifications(NotificationListRequest request);

        /// <summary>
        /// Paths under /Core are longer than the others but resolve against the same base address
        /// as every other route.
        /// </summary>
        [Post("/Core/Notifications/MarkAsRead")]
        Task<IApiResponse<StandardResponseDto>> MarkNotificationAsRead(MarkNotificationAsReadRequestDto request);

        [Post("/Core/Disclaimer/Get")]
        Task<IApiResponse<DisclaimerResponse>> GetDisclaimer(DisclaimerRequest request);
    }

    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    [ExcludeFromCodeCoverage]
    [DradaLio.RefitInternalGenerated.Preserve]
    [Obfuscation(Exclude = true)]
    [DebuggerNonUserCode]
    internal class AutoGeneratedIApiRestClient : IApiRestClient
    {
        /// <summary>
        /// The getter is public and the setter protected, so only this class or a subclass can swap
        /// the client. Every call reads Client at the time it runs and so uses whichever client is
        /// current.
        /// </summary>
        public HttpClient Client { get; protected set; }
        /// <summary>
        /// Set once in the constructor. It turns an interface method name plus parameter types into
        /// a callable that builds and sends the HTTP request.
        /// </summary>
        readonly IRequestBuilder requestBuilder;

        /// <summary>
        /// Neither argument is checked for null. A null builder or client fails on the first API
        /// call, not during construction.
        /// </summary>
        public AutoGeneratedIApiRestClient(HttpClient client, IRequestBuilder requestBuilder)
        {
            Client = client;
            this.requestBuilder = requestBuilder;
        }



        /// <summary>
        /// An explicit interface implementation, so it can be called only through an IApiRestClient
        /// reference. Every method below has this shape, and only the response type, the name
        /// passed to nameof and the request type change.
        /// </summary>
        Task<IApiResponse<ConnectResponse>> IApiRestClient.Connect(ConnectRequest request)
        {
            // The builder's function reads arguments by position, so the array must list the
            // parameters in the same order the interface method declares them.
            var arguments = new object[] { request };
            // nameof ties the lookup to the interface member name at compile time, and the Type
            // array selects the overload, so both must match the interface signature. The cast
            // turns the builder's untyped result back into the declared task, and a mismatch shows
            // up as an InvalidCastException at call time.
            return (Task<IApiResponse<ConnectResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.Connect), new Type[] { typeof(ConnectRequest)  })(Client, arguments);
        }

        Task<IApiResponse<BasicLoginResponse>> IApiRestClient.BasicLogin(BasicLoginRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<BasicLoginResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.BasicLogin), new Type[] { typeof(BasicLoginRequest)  })(Client, arguments);
        }

        Task<IApiResponse<ExtendedLoginResponse>> IApiRestClient.ExtendedLogin(ExtendedLoginRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<ExtendedLoginResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.ExtendedLogin), new Type[] { typeof(ExtendedLoginRequest)  })(Client, arguments);
        }

        Task<IApiResponse<LogoutResponse>> IApiRestClient.LogOut(LogoutRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<LogoutResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.LogOut), new Type[] { typeof(LogoutRequest)  })(Client, arguments);
        }

        Task<IApiResponse<WeeklyFoodInfoResponse>> IApiRestClient.WeeklyFoodInfo(WeeklyFoodInfoRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<WeeklyFoodInfoResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.WeeklyFoodInfo), new Type[] { typeof(WeeklyFoodInfoRequest)  })(Client, arguments);
        }

        Task<IApiResponse<ActiveAteQuestionListResponse>> IApiRestClient.GetActivityQuestions(ActiveAteQuestionsListRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<ActiveAteQuestionListResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.GetActivityQuestions), new Type[] { typeof(ActiveAteQuestionsListRequest)  })(Client, arguments);
        }

        /// <summary>
        /// Takes the same request type as GetActivityQuestions, so only the name given to nameof
        /// separates the two calls.
        /// </summary>
        Task<IApiResponse<ActiveAteQuestionListResponse>> IApiRestClient.GetActivityQuestionsEnd(ActiveAteQuestionsListRequest request)
        {
            var arguments = new object[] { request };
            // If the nameof here named GetActivityQuestions, the code would still compile and
            // would quietly call /activityQuestions instead of /activityQuestionsEnd.
            return (Task<IApiResponse<ActiveAteQuestionListResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.GetActivityQuestionsEnd), new Type[] { typeof(ActiveAteQuestionsListRequest)  })(Client, arguments);
        }

        Task<IApiResponse<CustomerNotificationResponse>> IApiRestClient.DownloadNotifications(CustomerNotificationRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<CustomerNotificationResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.DownloadNotifications), new Type[] { typeof(CustomerNotificationRequest)  })(Client, arguments);
        }

        Task<IApiResponse<WeightGoalSettingResponse>> IApiRestClient.UploadWeightGoal(WeightGoalSettingRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<WeightGoalSettingResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.UploadWeightGoal), new Type[] { typeof(WeightGoalSettingRequest)  })(Client, arguments);
        }

        Task<IApiResponse<WeightProgressResponse>> IApiRestClient.UploadWeightProgress(WeightProgressRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<WeightProgressResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.UploadWeightProgress), new Type[] { typeof(WeightProgressRequest)  })(Client, arguments);
        }

        Task<IApiResponse<WeightRetrieveResponse>> IApiRestClient.DownloadWeightBaseline(WeightRetrieveRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<WeightRetrieveResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.DownloadWeightBaseline), new Type[] { typeof(WeightRetrieveRequest)  })(Client, arguments);
        }

        Task<IApiResponse<WeightDataClearResponse>> IApiRestClient.ClearWeightData(WeightDataClearRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<WeightDataClearResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.ClearWeightData), new Type[] { typeof(WeightDataClearRequest)  })(Client, arguments);
        }

        /// <summary>
        /// The C# name GetAutoLoginToken maps to the path /AutoLogin. The builder finds the route
        /// through the interface member name, never the path.
        /// </summary>
        Task<IApiResponse<AutoLoginResponse>> IApiRestClient.GetAutoLoginToken(AutoLoginRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<AutoLoginResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.GetAutoLoginToken), new Type[] { typeof(AutoLoginRequest)  })(Client, arguments);
        }

        /// <summary>
        /// Looked up by the name MealRate, so this call goes to /FoodRating, as the interface
        /// attribute says.
        /// </summary>
        Task<IApiResponse<MealRateResponse>> IApiRestClient.MealRate(MealRateRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<MealRateResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.MealRate), new Type[] { typeof(MealRateRequest)  })(Client, arguments);
        }

        Task<IApiResponse<ResetActivityDataResponse>> IApiRestClient.ResetActivityData(ResetActivityDataRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<ResetActivityDataResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.ResetActivityData), new Type[] { typeof(ResetActivityDataRequest)  })(Client, arguments);
        }

        Task<IApiResponse<ActivityAnswersResponse>> IApiRestClient.ActivityAnswers(ActivityAnswersRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<ActivityAnswersResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.ActivityAnswers), new Type[] { typeof(ActivityAnswersRequest)  })(Client, arguments);
        }

        /// <summary>
        /// Same request and response types as ActivityAnswers, so the nameof below is the only
        /// thing that sends this call to /ActivityAnswersEnd.
        /// </summary>
        Task<IApiResponse<ActivityAnswersResponse>> IApiRestClient.ActivityAnswersEnd(ActivityAnswersRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<ActivityAnswersResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.ActivityAnswersEnd), new Type[] { typeof(ActivityAnswersRequest)  })(Client, arguments);
        }

        Task<IApiResponse<MovementProgramResponseDto>> IApiRestClient.MovementProgram(MovementProgramRequestDto request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<MovementProgramResponseDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.MovementProgram), new Type[] { typeof(MovementProgramRequestDto)  })(Client, arguments);
        }

        Task<IApiResponse<MicrowaveMovesResponseDto>> IApiRestClient.MicrowaveMoves(MicrowaveMovesRequestDto request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<MicrowaveMovesResponseDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.MicrowaveMoves), new Type[] { typeof(MicrowaveMovesRequestDto)  })(Client, arguments);
        }

        Task<IApiResponse<StretchesResponseDto>> IApiRestClient.Stretches(StretchesRequestDto request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<StretchesResponseDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.Stretches), new Type[] { typeof(StretchesRequestDto)  })(Client, arguments);
        }

        /// <summary>
        /// UpdateActivityTrackingDetails maps to /SetActivity and casts to StandardResponseDto, the
        /// same response type MarkNotificationAsRead uses.
        /// </summary>
        Task<IApiResponse<StandardResponseDto>> IApiRestClient.UpdateActivityTrackingDetails(SetActivityRequestDto request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<StandardResponseDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.UpdateActivityTrackingDetails), new Type[] { typeof(SetActivityRequestDto)  })(Client, arguments);
        }

        Task<IApiResponse<HealthyHabitsResponseDto>> IApiRestClient.DownloadHealthyHabits(HealthyHabitsRequestDto request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<HealthyHabitsResponseDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.DownloadHealthyHabits), new Type[] { typeof(HealthyHabitsRequestDto)  })(Client, arguments);
        }

        Task<IApiResponse<CreateCustomActivityResponseDto>> IApiRestClient.CreateCustomActivity(CreateCustomActivityRequestDto request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<CreateCustomActivityResponseDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.CreateCustomActivity), new Type[] { typeof(CreateCustomActivityRequestDto)  })(Client, arguments);
        }

        /// <summary>
        /// The code is the same as for the POST methods. The builder reads the Get attribute for
        /// this member name, so the request goes out as a GET with query parameters.
        /// </summary>
        Task<IApiResponse<NotificationListResponse>> IApiRestClient.GetNotifications(NotificationListRequest request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<NotificationListResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.GetNotifications), new Type[] { typeof(NotificationListRequest)  })(Client, arguments);
        }

        /// <summary>
        /// Casts to StandardResponseDto, like UpdateActivityTrackingDetails, so the two share one
        /// response shape.
        /// </summary>
        Task<IApiResponse<StandardResponseDto>> IApiRestClient.MarkNotificationAsRead(MarkNotificationAsReadRequestDto request)
        {
            var arguments = new object[] { request };
            return (Task<IApiResponse<StandardResponseDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.MarkNotificationAsRead), new Type[] { typeof(MarkNotificationAsReadRequestDto)  })(Client, arguments);
        }

        /// <summary>
        /// To add an endpoint, declare it on the interface and add a matching explicit
        /// implementation here. The class will not compile until every interface member has one.
        /// </summary>
        Task<IApiResponse<DisclaimerResponse>> IApiRestClient.GetDisclaimer(DisclaimerRequest request)
        {
            var arguments = new object[] { request };
            // As in every method above, the task returned is the builder's own and is not awaited
            // here, so any exception surfaces in the caller that awaits it.
            return (Task<IApiResponse<DisclaimerResponse>>)requestBuilder.BuildRestResultFuncForMethod(nameof(IApiRestClient.GetDisclaimer), new Type[] { typeof(DisclaimerRequest)  })(Client, arguments);
        }
    }
}
