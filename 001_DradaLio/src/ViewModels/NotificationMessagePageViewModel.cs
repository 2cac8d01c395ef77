/*
 * Loads one notification by the id passed in navigation, exposes it for display and lets it be
 * shared as text. When the loaded notification is unread, a background task asks the server to
 * mark it read. If that succeeds, the task also updates the local copy through the notification
 * service.
 */
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;

namespace DradaLio.ViewModels
{
    public class NotificationMessagePageViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts as an empty Notification, so bindings have a value before OnNavigatedTo loads the
        /// real one.
        /// </summary>
        private Notification _message = new Notification();

        public NotificationMessagePageViewModel(ICoreServices coreServices)
            : base(coreServices)
        {
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Returning from another page keeps the message that is already loaded.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                return;
            }

            if (!parameters.ContainsKey("NotificationId"))
            {
                return;
            }

            // A missing or non-integer id leaves the initial empty notification in place.
            if (!int.TryParse(parameters["NotificationId"].ToString(), out var id))
            {
                return;
            }

            // A null result leaves Message null, and sharing then does nothing.
            Message = await CoreServices.NotificationService.FetchNotificationAsync(id);

            if (Message == null)
            {
                return;
            }

            if (!Message.IsRead)
            {
                var input = new MarkNotificationAsReadRequestDto
                {
                    AppRelease = UserSession.AppRelease,
                    ConnectionToken = UserSession.ConnectionToken,
                    NotificationId = Message.NotificationId
                };

                // The task is not awaited, so the page shows at once while the server call runs in
                // the background.
                Task.Run(async () =>
                {
                    try
                    {
                        var response = await Api.MarkNotificationAsRead(input);

                        // A return code of 0 counts as success, and only then are the local IsRead
                        // flag and stored record updated.
                        if (response.ReturnCode == 0)
                        {
                            Message.IsRead = true;
                            await CoreServices.NotificationService.UpdateNotificationAsync(Message);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                });
            }
        }

        public ICommand ShareMessageCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    await ExecuteTaskInLockAsync(async () =>
                    {
                        await ShareMessageAsync();
                    });
                });
            }
        }

        /// <summary>
        /// Shares the message body, titled "Share Message", through the platform share sheet.
        /// </summary>
        private async Task ShareMessageAsync()
        {
            if (Message == null)
            {
                return;
            }

            var request = new ShareTextRequest
            {
                Text = Message.Message,
                Title = "Share Message"
            };

            await Share.RequestAsync(request);
        }

        public Notification Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
    }
}
