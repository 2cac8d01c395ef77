using DradaLio.Models;
using DradaLio.Models.Api;
using System.Threading.Tasks;

namespace DradaLio.Services
{
    /// <summary>
    /// The <see cref="IUserSession"/> provides the logic to connect/login/logout the user.
    /// Also provides common properties ala <see cref="IsConnected"/> and <see cref="IsLoggedIn"/>.
    /// </summary>
    /// <remarks>Serves as a middleman layer between <see cref="Api.IApiService"/> and viewmodels, pages.</remarks>
    public interface IUserSession
    {
        /// <summary>
        /// Filled in by BasicLoginAsync.
        /// </summary>
        UserProfile UserProfile { get; }

        /// <summary>
        /// Logged-in and connected states are reported separately, so a session can be connected
        /// but not logged in.
        /// </summary>
        bool IsLoggedIn { get; }

        bool IsConnected { get; }

        /// <summary>
        /// Token sent with later API requests, such as notification and activity calls.
        /// </summary>
        string ConnectionToken { get; }

        /// <summary>
        /// Release string sent together with ConnectionToken on API calls.
        /// </summary>
        string AppRelease { get; }

        string Environment { get; }

        /// <summary>
        /// Performs a connect operation, which allows the user to access login and find out what version of the application they should be using.
        /// </summary>
        /// <returns>Connection result containing status and other info</returns>
        Task<ConnectResult> ConnectAsync();

        /// <summary>
        /// Performs the login operation, which returns a token used in all future requests.
        /// It also initializes the user profile object, which provides details about the user.
        /// Can be used to re-login as well to refresh user info.
        /// </summary>
        /// <param name="userName">Username credentials</param>
        /// <param name="password">Password credentials</param>
        Task<(BasicLoginResult loginResult, BasicLoginResponse response)> BasicLoginAsync(string userName, string password);

        /// <summary>
        /// Performs a logout operation, which clears the server token and related state for the user.
        /// </summary>
        Task<LogoutResult> LogOutAsync();

        
        /// <summary>
        /// startDate is passed as a string, so callers format the date themselves.
        /// </summary>
        Task<WeeklyFoodInfoResult> WeeklyFoodInfo(int memberIdReference, string startDate);

        /// <summary>
        /// Returns all of the questions we should display to User.
        /// Removes all <see cref="Models.ActiveAteQuestion"/> and <see cref="Models.ActiveAteAnswer"/> records currently in SQLite.
        /// </summary>
        /// <param name="memberIdReference">Current loggedin user id</param>
        /// <param name="removeOldQs">Indicate to the endpoint that we would like for it to return just the new questions after last completed onboarding wizard step.</param>
        Task<ActiveAteQuestionListResult> DownloadActiveAteQuestions(int memberIdReference, bool removeOldQs);

        /// <summary>
        /// End-of-week variant of DownloadActiveAteQuestions.
        /// </summary>
        Task<ActiveAteQuestionListResult> DownloadActiveAteQuestionsEnd(int memberIdReference, bool removeOldQs);

        Task<HealthyHabitsResult> DownloadHealthyHabits();

        Task<CustomerNotificationResponse> DownloadNotifications();

        /// <summary>
        /// memberId is a string here, whereas the question downloads take an int.
        /// </summary>
        Task<WeightGoalSettingResponse> UploadWeightGoal(string memberId);

        Task<WeightProgressResponse> UploadWeightProgress(string memberId);

        Task<WeightRetrieveResponse> DownloadWeightBaseline();

        /// <summary>
        /// Builds the ordering-site address with an auto-login token, using the /AutoLogin
        /// endpoint.
        /// </summary>
        Task<System.Uri> GetOrderNowUriWithAutoLoginToken();

        /// <summary>
        /// Takes the member id as a string.
        /// </summary>
        Task UpdateActiveAteCurrentWeek(string memberId);

        /// <summary>
        /// Gets the text of the disclaimer for use when logging in and at other points
        /// </summary>
        /// <param name="disclaimerLocation">Location of discliamer, i.e. the location that the patient reached before triggering the disclaimer</param>
        /// <returns>Text of the disclaimer as stored on the server</returns>
        Task<string> GetDisclaimerText(string disclaimerLocation);
    }
}
